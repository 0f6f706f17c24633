/*
 * Tournament popup for team tournaments, with one tab per TeamTournamentPart. Two toggles switch
 * each tab's leaderboard between the general team table and the player's own team. OnInit replaces
 * the base tournament list with TeamTournament wrappers that can request a typed leaderboard.
 * Opening a tab resets the toggles to the general view.
 */
using Tournaments.Network;
using Tournaments.UI;
using UnityEngine;
using UnityEngine.UI;

public class UITeamTournamentPopup : UITournamentPopup
{
    [HeaderAttribute("TeamTournamentPopup")]
    [SerializeField]
    protected Toggle teamsToggle;

    [SerializeField]
    protected Toggle myTeamToggle;

    [SerializeField]
    protected string tooltipTextKey;

    [SerializeField]
    protected string tooltipPopupName = "RewardTooltipWithText";

    public override void UpdateElements()
    {
        base.UpdateElements();
        usersContainer.IsFlyFromLastPosition = true;
    }

    /// <summary>
    /// Toggle value changes arrive for both states, so only a toggle turning on requests a
    /// leaderboard.
    /// </summary>
    public void OnClickOpenMyTeam(bool isOn)
    {
        if (!isOn)
        {
            return;
        }

        // Cleared before the request, whereas UpdateElements sets it back to true.
        usersContainer.IsFlyFromLastPosition = false;
        var teamTournament = tournaments[m_lastTab] as TeamTournament;
        if (teamTournament != null)
        {
            teamTournament.GetLeaderBoard(TeamLeaderboardTypes.players);
        }
    }

    public void OnClickOpenGeneral(bool isOn)
    {
        if (!isOn)
        {
            return;
        }

        usersContainer.IsFlyFromLastPosition = false;
        var teamTournament = tournaments[m_lastTab] as TeamTournament;
        if (teamTournament != null)
        {
            teamTournament.GetLeaderBoard(TeamLeaderboardTypes.general);
        }
    }

    protected override void OnInit(InGameEvents.CompositeEventItem specialEvent)
    {
        base.OnInit(specialEvent);
        tournaments.Clear();
        foreach (InGameEvents.BaseEventPart part in m_tornament.parts)
        {
            TeamTournamentPart teamTournamentPart = part as TeamTournamentPart;
            if (teamTournamentPart != null)
            {
                tournaments.Add(new TeamTournament(teamTournamentPart, this));
            }
        }
    }

    public override void ShowRewardTooltip(UITournamentUser user)
    {
        var windowByName =
            MonoSingleton<UIMainController>.Instance.GetWindow<UIRewardTooltipPopup>(tooltipPopupName);
        // The reward shown is the one for the user's rank in the current tab's part. A text
        // tooltip opens only when tooltipTextKey is set, while any other popup type opens without
        // text.
        windowByName.SetData(tournaments[m_lastTab].part.GetReward(user.Origin.rank).Products,
            user.rewardIcon.transform.position);
        if (windowByName is UIRewardTooltipPopupWithText)
        {
            if (!string.IsNullOrEmpty(tooltipTextKey))
            {
                (windowByName as UIRewardTooltipPopupWithText).text.text
                    = Language.Get(tooltipTextKey, "Tournaments");
                windowByName.OpenPopup();
            }
        }
        else
        {
            windowByName.OpenPopup();
        }
    }

    public override void OpenTab(int tab)
    {
        base.OpenTab(tab);
        // Each opened tab starts with the teams toggle on and the my-team toggle off.
        teamsToggle.isOn = true;
        myTeamToggle.isOn = false;
    }

    public class TeamTournament : Tournament
    {
        public TeamTournament(TournamentPart part, UITournamentPopup popup) : base(part, popup)
        {
        }

        public void GetLeaderBoard(TeamLeaderboardTypes teamTableType)
        {
            // While a request is pending, further calls return at once, so repeated toggling sends
            // at most one request until waiting is cleared.
            if (waiting)
            {
                return;
            }

            waiting = true;
            var teamTournamentPart = part as TeamTournamentPart;
            if (teamTournamentPart != null)
            {
                teamTournamentPart.GetLeaderBoard(OnGotLeaderBoard, teamTableType);
            }
        }
    }
}
