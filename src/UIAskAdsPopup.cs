/*
 * Closes the popup and reports Denied when the close button is pressed, or Accepted when continue
 * is pressed.
 */
using UnityEngine;

public class UIAskAdsPopup : UIPopupWindow
{
    public void OnCloseButtonAction() {
        CloseWindow(new PopupCallbackParameters {
            CallbackType = PopupCallbackType.Denied
        });
    }

    public void OnContinueButtonAction() {
        CloseWindow(new PopupCallbackParameters {
            CallbackType = PopupCallbackType.Accepted
        });
    }
}
