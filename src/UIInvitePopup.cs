/*
 * Popup whose Invite action starts the Facebook invite flow and then closes itself; opening and
 * closing only defer to the base window.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

public class UIInvitePopup : UIPopupWindow
{
    public UIInvitePopup()
    {
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
    }

    public void Invite()
    {
        FacebookActions.TryOpenInviteFriends();

        CloseWindow();
    }
}
