/*
 * Yes/no popup whose close button closes it with a Denied callback type and whose continue button
 * closes it with Accepted.
 */
using UnityEngine;

public class UIAskPopup : UIPopupWindow
{
    public void OnCloseButtonAction()
    {
        CloseWindow(new PopupCallbackParameters
        {
            CallbackType = PopupCallbackType.Denied
        });
    }

    public void OnContinueButtonAction()
    {
        CloseWindow(new PopupCallbackParameters
        {
            CallbackType = PopupCallbackType.Accepted
        });
    }
}
