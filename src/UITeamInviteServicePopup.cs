using System;
using Teams;
using UnityEngine;

/// <summary>
/// Service popup inviting the player to a team: it shows the team's name in the title and its
/// badge, and its info button opens the team's info popup in place of this one.
/// </summary>
public class UITeamInviteServicePopup : UITeamLeaveServicePopup
{
    /// <summary>
    /// Set only by OpenPopup; OnInfoButtonClick shows this team.
    /// </summary>
    TeamItem team = null;
    public GameObject infoButton;

    public void OpenPopup(Action<PopupCallbackParameters> callback, TeamItem p_team = null)
    {
        // With no team, the popup is not opened and the callback gets Denied at once.
        if(p_team == null)
        {
            callback.Invoke(new PopupCallbackParameters() { CallbackType = PopupCallbackType.Denied });
            return;
        }
        // The base popup opens first, then the title and badge are filled in.
        base.OpenPopup(callback);
        team = p_team;
        titleTextElement.text = String.Format(Language.Get("Teams.Window.Invite.Title", "Journal"), team.Name);
        SetBadge(team.Badge);
    }

    public void OnInfoButtonClick()
    {
        var teamsController = MonoSingleton<GameController>.Instance.TeamsController;
        UITeamItemInfoPopup window = MonoSingleton<UIMainController>.Instance.GetWindow<UITeamItemInfoPopup>(teamsController.TeamItemInfoPopupId);
        // No parent window is set, so the info popup opens without returning here.
        window.ParentWindow = null;
        window.Team = team;
        window.OpenPopup();
        CloseWindow();
    }
}
