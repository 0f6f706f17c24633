/*
 * Provides one opener per message case on a simple popup: each takes a localized message and a
 * button label from the Common table and passes them with the caller's callback to OpenPopup. The
 * check-connection and first-load cases use a try-again label, the missing-for-N-days case has its
 * own button label, and the rest use OK.
 */
using System;

public class UILostConnectionPopup : UISimplePopupWindow
{
    public void OpenPopupCheckConnection(Action<PopupCallbackParameters> callback)
    {
        OpenPopup
        (
            callback,
            Language.Get("LostConnectionPopup.CheckConnection", "Common"),
            Language.Get("LostConnectionPopup.TryAgain", "Common")
        );
    }

    public void OpenPopupFirstLoad(Action<PopupCallbackParameters> callback)
    {
        OpenPopup
        (
            callback,
            Language.Get("LostConnectionPopup.FirstLoad", "Common"),
            Language.Get("LostConnectionPopup.TryAgain", "Common")
        );
    }

    public void OpenPopupCheckConnectionFB(Action<PopupCallbackParameters> callback)
    {
        OpenPopup
        (
            callback,
            Language.Get("LostConnectionPopup.CheckConnectionFB", "Common"),
            Language.Get("LostConnectionPopup.OK", "Common")
        );
    }

    public void OpenPopupWaitForIAPInitialized(Action<PopupCallbackParameters> callback)
    {
        OpenPopup
        (
            callback,
            Language.Get("LostConnectionPopup.IAPInitFailed", "Common"),
            Language.Get("LostConnectionPopup.OK", "Common")
        );
    }

    public void OpenPopupSomethingWentWrong(Action<PopupCallbackParameters> callback)
    {
        OpenPopup
        (
            callback,
            Language.Get("LostConnectionPopup.SomethingWentWrong", "Common"),
            Language.Get("LostConnectionPopup.OK", "Common")
        );
    }

    /// <summary>
    /// The tooltip and disk-full openers reuse this popup for messages outside connection problems.
    /// </summary>
    public void OpenPopupMissingForNDaysTooltip(Action<PopupCallbackParameters> callback)
    {
        OpenPopup(
            callback,
            Language.Get("MissingForNDaysPopup.Tooltip", "Common"),
            Language.Get("MissingForNDaysPopup.Tooltip.Button", "Common")
        );
    }
    
    public void OpenPopupDiskFullTooltip(Action<PopupCallbackParameters> callback)
    {
        OpenPopup(
            callback,
            Language.Get("DiskFullPopup.Desctiption", "Common"),
            Language.Get("LostConnectionPopup.OK", "Common")
        );
    }
}
