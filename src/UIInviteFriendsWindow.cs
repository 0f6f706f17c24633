/*
 * Its invite button tries to open friend invitations and then closes the window; the close button
 * only closes.
 */
using UnityEngine;

public class UIInviteFriendsWindow : UIBaseWindow
{
    public void InviteFriendsButtonAction()
    {
        FacebookActions.TryOpenInviteFriends();
        CloseWindow();
    }

    public void ButtonCloseAction()
    {
        CloseWindow();
    }
}
