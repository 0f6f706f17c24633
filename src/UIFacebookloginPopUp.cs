/*
 * A login popup that shows the configured coin reward when opened and starts a rewarded login from
 * its button. On close it fires the reminder callback, but only after an opening through
 * OpenWindowWithShowButton.
 */
using TMPro;
using UnityEngine;

public class UIFacebookloginPopUp : UIPopupWindow
{
    [SerializeField]
    private TextMeshProUGUI _rewardMoneyLabel;

    public bool needShowButton;
    
    public void OpenWindowWithShowButton()
    {
        // The flag is set before OpenWindow so that the later CloseWindow knows to call the
        // reminder callback.
        needShowButton = true;
        OpenWindow();
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
        _rewardMoneyLabel.text = ResourceManager.GetGameSettings().facebook_login_reward_coins.ToString();
    }

    public override void TryCloseWindowByEscapeButton()
    {
        ClickCloseButton();
    }

    public void FbLoginButtonAction()
    {
        FacebookActions.LoginToFbWithInternetChecking(FacebookActions.FbLoginRewardedType.RewardedCoins);
        ClosePopupAccepted();
    }

    public void ClickCloseButton()
    {
        // The close button clears the pending internal callback before closing, and the escape key
        // takes this same path.
        FacebookActions.ClearInternalFbCallBack();
        CloseWindow();
    }

    public override void CloseWindow()
    {
        if (needShowButton)
        {
            FacebookActions.CallFbReminderCb();
            // Resetting the flag makes the reminder fire once per flagged opening.
            needShowButton = false;
        }
        base.CloseWindow();
    }
}
