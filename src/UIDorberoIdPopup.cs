/*
 * Popup for a special event whose button opens a DorberoIdOverlayManager overlay. A successful
 * result closes the popup. A failed one leaves the popup open and shows a two-second no-internet
 * hint.
 */
using UnityEngine;

public class UIDorberoIdPopup : UISpecialEventPopup
{
    public void ClickDorberoIdButtonAction()
    {
        DorberoIdOverlayManager dorberoIdOverlayManager = new DorberoIdOverlayManager();
        dorberoIdOverlayManager.ShowOverlay(DorberoIdCallback);
    }

    private void DorberoIdCallback(bool result)
    {
        if (result)
        {
            CloseWindow();
        }
        else
        {
            var uiHintWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIHintPopup>("HintPopup");
            uiHintWindow.OpenPopup(popupParams =>
            {
                return;
            }, Language.Get("Teams.NoInternet", "Journal"), 2f);
        }
    }

}
