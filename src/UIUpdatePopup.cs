/*
 * Update prompt popup with two modes chosen by updateType, which must be set before OpenWindow.
 * Soft mode shows a skip button and the normal text. Hard mode blocks escaping the window, swaps
 * skip for exit and shows the critical text. The update button opens the app's store page, exit
 * quits, and skip closes the popup with an Accepted callback.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIUpdatePopup : UIPopupWindow
{
    public UpdateType updateType;

    public TMP_Text updateText;
    public Button skipButton;
    public Button exitButton;

    public override void OpenWindow()
    {
        base.OpenWindow();
        // Escape is blocked only for a hard update, so the player cannot dismiss it without
        // updating or exiting.
        PreventWindowEscape(updateType == UpdateType.HardUpdate);
        switch (updateType)
        {
            case UpdateType.SoftUpdate:
                skipButton.gameObject.SetActive(true);
                exitButton.gameObject.SetActive(false);
                updateText.text = Language.Get("ForcedUpdatePopup.Text", "Common");
                break;
            case UpdateType.HardUpdate:
                skipButton.gameObject.SetActive(false);
                exitButton.gameObject.SetActive(true);
                updateText.text = Language.Get("ForcedUpdatePopup.CriticalText", "Common");
                break;
            default:
                break;
        }
    }

    public void UpdateButtonAction()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.braredex.zoo");
    }

    public void ExitButtonAction()
    {
        Application.Quit();
    }

    public void SkipButtonAction()
    {
        // Skipping reports Accepted to whoever opened the popup, letting the caller continue as if
        // the prompt was acknowledged.
        CloseWindow(new PopupCallbackParameters() { CallbackType = PopupCallbackType.Accepted});
    }

    public enum UpdateType
    {
        SoftUpdate,
        HardUpdate
    }
}
