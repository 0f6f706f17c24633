/*
 * Team variant of the tournament event item, where scores count only while the player belongs to a
 * team and leaving a team resets progress. Init fetches the game's teams controller and subscribes
 * to its leave event, and OnDestroy removes that subscription. AddScores updates each
 * TournamentPart and uploads one score record per part. OnLeaveTeam clears those parts and marks
 * the server's tournament and leaderboard data dirty. Both availability and the popup shown depend
 * on team state.
 */
using Tournaments.Network;
using UnityEngine;

[CreateAssetMenu(menuName = "SpecialEvent/TeamsTournamentItem")]
public class TeamsTournamentEventItem : TournamentEventItem
{
    public bool UserInTeam()
    {
        return !(TeamsController.CurrentTeam == null);
    }

    protected Teams.TeamsController TeamsController { get; set; }

    public override void Init()
    {
        base.Init();
        TeamsController = MonoSingleton<GameController>.Instance.TeamsController;
        TeamsController.OnLeaveTeam += OnLeaveTeam;
    }

    /// <summary>
    /// Ignored outside a team. LastScores keeps the individual score from before this call: with
    /// IndividualScore 40 and scores 5, LastScores becomes 40 and IndividualScore 45, while the
    /// team Scores also grows by 5.
    /// </summary>
    public override void AddScores(int scores)
    {
        if (!UserInTeam())
        {
            return;
        }

        m_ScoreData.Clear();
        for (int i = 0; i < parts.Count; i++)
        {
            var tournamentPart = parts[i] as TournamentPart;
            if (tournamentPart != null)
            {
                tournamentPart.LastScores = tournamentPart.IndividualScore;

                tournamentPart.Scores += scores;
                tournamentPart.IndividualScore += scores;
                m_ScoreData.Add(new TournamentScoreData
                {
                    type = tournamentPart.type.ToString(),
                    value = scores
                });
            }
        }

        // Nothing is uploaded when no part is a TournamentPart.
        if (m_ScoreData.Count <= 0)
        {
            return;
        }

        UploadScores();
    }

    protected override void OnDestroy()
    {
        // TeamsController is set only in Init, so a null value means no subscription was made.
        if (TeamsController == null)
        {
            return;
        }

        TeamsController.OnLeaveTeam -= OnLeaveTeam;
    }

    protected virtual void OnLeaveTeam()
    {
        Joined = false;
        ClearTournaments();
        GameServer.Instance.TournamentServer.SetDirtyTournaments();
        GameServer.Instance.TournamentServer.SetDirtyLeaderBoards();
    }

    protected virtual void ClearTournaments()
    {
        foreach (InGameEvents.BaseEventPart part in parts)
        {
            var tournamentPart = part as TournamentPart;
            if (tournamentPart != null)
            {
                tournamentPart.Id = string.Empty;
                tournamentPart.Scores = 0;
                tournamentPart.PrevScores = 0;
                tournamentPart.IndividualScore = 0;
                tournamentPart.LastScores = 0;
                tournamentPart.PrevIndividualScore = 0;
            }
        }
    }

    public override UIPopupWindow GetSpecialEventPopup()
    {
        if (string.IsNullOrEmpty(notJoinedPopupName))
        {
            return base.GetSpecialEventPopup();
        }

        // Joined players in a team get the regular popup; everyone else gets the named not-joined
        // popup if that window exists.
        if (Joined && UserInTeam())
        {
            return base.GetSpecialEventPopup();
        }

        var windowByName =
            MonoSingleton<UIMainController>.Instance.GetWindow<UIPopupWindow>(notJoinedPopupName);
        if (windowByName != null)
        {
            return windowByName;
        }

        return base.GetSpecialEventPopup();
    }

    /// <summary>
    /// Reads Scores from the first TournamentPart only, and returns 0 when there is none.
    /// </summary>
    public int GetScoreValue()
    {
        for (int i = 0; i < parts.Count; i++)
        {
            var tournamentPart = parts[i] as TournamentPart;
            if (tournamentPart != null)
            {
                return tournamentPart.Scores;
            }
        }

        return 0;
    }

    public override bool IsAvailable()
    {
        if (MonoSingleton<GameController>.Instance.TeamsController.IsDisable)
        {
            return false;
        }

        return base.IsAvailable();
    }
}
