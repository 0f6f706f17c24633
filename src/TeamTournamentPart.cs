/*
 * Tournament part for team tournaments. It fetches team leaderboards by table type and merges
 * server tournament data into local state while keeping unsent individual progress. It also
 * reports a team tournament end to analytics with the current team, rank and scores.
 */
using System;
using Assets.Scripts.Cutscene;
using Tournaments.Network;

[Serializable]
[NodeGroup("Tournament")]
public class TeamTournamentPart : TournamentPart
{
    public virtual void GetLeaderBoard(Action<TournamentLeaderBoardData> callback, TeamLeaderboardTypes teamTableType)
    {
        GameServer.Instance.TournamentServer.GetLeaderBoards(x => OnGetLeaderBoard(x, callback), type, teamTableType);
    }

    public override void OnInit()
    {
        base.OnInit();
    }
    
    public override void InitializeByData(UserTournamentData data, TournamentEventItem.TournamentStatus status, out int unsyncScores)
    {
        unsyncScores = 0;
        if (string.IsNullOrEmpty(data.st))
        {
            return;
        }
        
        // When the server reports the same tournament but a lower individual score than the one
        // held locally, local state is kept and the gap is handed back for resending. For example,
        // IndividualScore 12 and su 9 give unsyncScores 3.
        if (Id == data.id && IndividualScore > data.su)
        {
            unsyncScores = IndividualScore - data.su;
        }
        else
        {
            // LastScores is derived only on the first positive server score, as the gain over the
            // local Scores.
            if (PrevScores == 0 && data.s > 0)
            {
                LastScores = data.s - Scores;
            }
            
            Id = data.id;
            Status = status;
            EndTime = data.et;
            LastPosition = Position;
            Position = data.n;
            Scores = data.s;
            
            PrevScores = data.s;
            PrevIndividualScore = data.su;

            IndividualScore = data.su;
            
            // Outside the active status the previous position is cleared.
            if (status != TournamentEventItem.TournamentStatus.active)
            {
                LastPosition = 0;
            }
        }
    }
    
    public override void SendAnalytics(UserTournamentResponse userTournamentResponse)
    {
        DTOTeamTournamentEnd dtoData = new DTOTeamTournamentEnd(MonoSingleton<GameController>.Instance.TeamsController.CurrentTeam);

        dtoData.rank = Position;
        dtoData.tournamentType = (int)type;
        dtoData.groupId = Id;
        dtoData.pointsEarnedTeam = Scores;
        dtoData.pointsEarnedUser = userTournamentResponse.data.su;

        AnalyticsController.Instance.Call<ITeamTournamentHandler>(x => { x.TeamTournamentEnd(dtoData); });
    }
}          
