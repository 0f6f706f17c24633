/*
 * Leave-team confirmation popup that adds a team badge to the service popup: it sets the title and
 * button texts, then decodes the badge value into background and icon indices in the controller's
 * sprite arrays.
 */
using Teams;
using UnityEngine;
using UnityEngine.UI;

public class UITeamLeaveServicePopup : UIServicePopup
{
    public Image badgeBack;

    public Image badgeIcon;

    public void OpenPopup(System.Action<PopupCallbackParameters> callback, string titleText, string buttonAcceptedText = null, string buttonDeniedText = null, int badge = 0)
    {
        OpenPopup(callback, false);
        titleTextElement.text = titleText;
        ShowAcceptButton(buttonAcceptedText);
        ShowDeniedButton(buttonDeniedText);
        // The badge defaults to 0 when the caller passes none.
        SetBadge(badge);
    }

    protected void SetBadge(int badge)
    {
        TeamsController teamsController = GameController.Instance.TeamsController;
        // One badge value yields two indices, one for the background array and one for the icon
        // array.
        badgeBack.sprite = teamsController.BadgeBacks.array[TeamsController.getBadgeBack(badge)];
        badgeIcon.sprite = teamsController.BadgeIcons.array[TeamsController.getBadgeIcon(badge)];
    }
}
