/*
 * Popup for a team chest tournament that shows the player's own team leaderboard, the team badge
 * and a progress bar toward the chest target. OnInit wraps each TeamsChestPart as a tab, keeps the
 * last one for rewards, requests the my-team leaderboard and records the starting score. Each
 * later leaderboard update recomputes the bar from the summed member scores. Both reward tooltips
 * show the part's reward for rank 0, whichever user is tapped.
 */
using Tournaments.Network;
using Tournaments.UI;
using UnityEngine;
using UnityEngine.UI;

public class UITeamsChestTournamentPopup : UITournamentPopup
{
    [SerializeField]
    protected string tooltipTextKey;

    [HeaderAttribute("TeamTournamentPopup")]
    [SerializeField]
    protected string tooltipPopupName = "RewardTooltipWithText";

    [SerializeField]
    protected Image teamBadgeIcon;

    [SerializeField]
    protected Image teamBadgeBack;

    [HeaderAttribute("Tooltip localization")]
    [SerializeField]
    protected string tooltipSheetText;

    [SerializeField]
    protected string tooltipKeyText;

    protected int lastScore;

    protected TeamsTournamentEventItem _teamsTournamentItem;

    protected TeamsChestPart _teamChestPart;

    protected override void OnInit(InGameEvents.CompositeEventItem specialEvent)
    {
        base.OnInit(specialEvent);
        tournaments.Clear();
        // Tab 0 is forced because the later lookups all read tournaments[0].
        m_lastTab = 0;
        foreach (InGameEvents.BaseEventPart part in m_tornament.parts)
        {
            TeamsChestPart teamsChestPart = part as TeamsChestPart;
            if (teamsChestPart != null)
            {
                tournaments.Add(new TeamsChestTournament(teamsChestPart, this));
                _teamChestPart = teamsChestPart;
            }
        }

        _teamsTournamentItem = m_tornament as TeamsTournamentEventItem;
        UpdateMyTeamLeaderboard();
        // lastScore holds the first part's Scores at opening and is passed as the third value of
        // each progress bar update.
        lastScore = _teamsTournamentItem.GetScoreValue();
        UpdateTeamBadge();
    }

    protected void UpdateTeamBadge()
    {
        // Needs the player to be in a team, since the current team's Badge picks the indexes into
        // the controller's badge icon and badge back sprite arrays; a missing Image is skipped.
        int badgeIcon = Teams.TeamsController.getBadgeIcon(MonoSingleton<GameController>
            .Instance.TeamsController.CurrentTeam.Badge);
        int badgeBack = Teams.TeamsController.getBadgeBack(MonoSingleton<GameController>
            .Instance.TeamsController.CurrentTeam.Badge);
        if (teamBadgeIcon != null)
        {
            teamBadgeIcon.sprite = MonoSingleton<GameController>.Instance.TeamsController.BadgeIcons.array[
                badgeIcon];
        }

        if (teamBadgeBack != null)
        {
            teamBadgeBack.sprite = MonoSingleton<GameController>.Instance.TeamsController.BadgeBacks.array[
                badgeBack];
        }
    }

    public override void UpdateElements()
    {
        base.UpdateElements();
        usersContainer.IsFlyFromLastPosition = true;
        UpdateMyTeamLeaderboard();
    }

    protected void UpdateProgressBar()
    {
        // Without a leaderboard the bar is set to zeros.
        if (usersContainer.GetLeaderBoard() == null)
        {
            progressBar.SetData(0, 0, 0, true, false);
            return;
        }

        // The team score is the sum of member scores in the first tab's leaderboard, e.g. members
        // with 10, 20 and 5 give 35, drawn against the leaderboard's pointTarget.
        int teamScore = 0;
        foreach (var leaderBoardData in tournaments[0].leaderBoard.list)
        {
            teamScore += leaderBoardData.score;
        }

        int pointTarget = usersContainer.GetLeaderBoard().pointTarget;
        progressBar.SetData(pointTarget, teamScore, lastScore, false);
    }

    public void UpdateMyTeamLeaderboard()
    {
        // Set to false before the request, after UpdateElements has set it to true.
        usersContainer.IsFlyFromLastPosition = false;
        var teamsChestTournament = tournaments[0] as TeamsChestTournament;
        if (teamsChestTournament != null)
        {
            teamsChestTournament.GetLeaderBoard(TeamLeaderboardTypes.players);
        }
    }

    public override void ShowRewardTooltip(UITournamentUser user)
    {
        var windowByName =
            MonoSingleton<UIMainController>.Instance.GetWindow<UIRewardTooltipPopup>(tooltipPopupName);
        windowByName.SetData(_teamChestPart.GetReward(0).Products, user.rewardIcon.transform.position);
        if (windowByName is UIRewardTooltipPopupWithText)
        {
            // The text tooltip opens only when tooltipTextKey is set, while other popup types
            // always open.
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

    public void ShowRewardTooltip(Transform objectTr)
    {
        var uirewardTooltipPopupWithText =
            MonoSingleton<UIMainController>.Instance.GetWindow<UIRewardTooltipPopupWithText>(tooltipPopupName);
        uirewardTooltipPopupWithText.SetData(_teamChestPart.GetReward(0).Products,
            objectTr.position);
        // Unlike the user tooltip, this one always uses the configurable sheet and key.
        uirewardTooltipPopupWithText.text.text = Language.Get(tooltipKeyText, tooltipSheetText);
        uirewardTooltipPopupWithText.OpenPopup();
    }

    public override void UpdateLeaderBoard(TournamentLeaderBoardData leaderBoardData)
    {
        base.UpdateLeaderBoard(leaderBoardData);
        // The progress bar is recomputed after the base applies the new leaderboard data.
        UpdateProgressBar();
    }

    public override void ShowInfo()
    {
        var windowByName = MonoSingleton<UIMainController>.Instance.GetWindow<UISpecialEventPopup>(helperPopupName);
        // The helper popup gets the teams event item so it shows this event's info.
        windowByName.Init(_teamsTournamentItem);
        windowByName.OpenPopup();
    }

    public class TeamsChestTournament : Tournament
    {
        public TeamsChestTournament(TournamentPart part, UITournamentPopup popup) : base(part, popup)
        {
        }

        public void GetLeaderBoard(TeamLeaderboardTypes teamTableType)
        {
            // Returns while a request is pending; waiting is set before asking the chest part, so
            // repeated refreshes send only one request.
            if (waiting)
            {
                return;
            }

            waiting = true;
            var teamsChestPart = part as TeamsChestPart;
            if (teamsChestPart != null)
            {
                teamsChestPart.GetLeaderBoard(OnGotLeaderBoard, teamTableType);
            }
        }
    }
}
