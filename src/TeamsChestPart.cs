/*
 * Tournament part for team chest tournaments. It fetches team leaderboards, by default the players
 * table, and syncs its score and position from server tournament data. It reports the end of a
 * tournament to analytics and returns the first configured reward pack. The flag that records
 * whether the finish cutscene was seen is persisted through Save and Load rather than by
 * serialization.
 */
using System;
using Assets.Scripts.Cutscene;
using Tournaments.Network;
using Products;

[Serializable]
[NodeGroup("Tournament")]
public class TeamsChestPart : TournamentPart
{
    /// <summary>
    /// Excluded from serialization; Save and Load copy it to and from the event save data instead.
    /// </summary>
    [NonSerialized]
    protected bool _viewedFinishCutscene;

    public bool ViewedFinishCutscene
    {
        get
        {
            return this._viewedFinishCutscene;
        }
        set
        {
            this._viewedFinishCutscene = value;
        }
    }

    public virtual void GetLeaderBoard(Action<TournamentLeaderBoardData> callback, TeamLeaderboardTypes teamTableType)
    {
        // Both overloads send the reply through OnGetLeaderBoard along with the caller's callback.
        GameServer.Instance.TournamentServer.GetLeaderBoards(delegate(TournamentLeaderBoardResponse x)
        {
            this.OnGetLeaderBoard(x, callback);
        }, this.type, teamTableType, null);
    }

    public override void GetLeaderBoard(Action<TournamentLeaderBoardData> callback)
    {
        // With no table type given, the players leaderboard is requested.
        GameServer.Instance.TournamentServer.GetLeaderBoards(delegate(TournamentLeaderBoardResponse x)
        {
            this.OnGetLeaderBoard(x, callback);
        }, this.type, TeamLeaderboardTypes.players, null);
    }

    public override void OnInit()
    {
        base.OnInit();
    }

    public override void InitializeByData(UserTournamentData data, TournamentEventItem.TournamentStatus status, out int unsyncScores)
    {
        unsyncScores = 0;
        // Data with an empty st is ignored; unsyncScores stays 0 and nothing changes.
        if (string.IsNullOrEmpty(data.st))
        {
            return;
        }
        // When the ids match and the local score is ahead, the difference is reported and local
        // state is kept. For example, local 50 and server su 30 give unsyncScores 20.
        if (this.Id == data.id && this.IndividualScore > data.su)
        {
            unsyncScores = this.IndividualScore - data.su;
            return;
        }
        // Only when no earlier server score was stored: LastScores becomes the jump from the
        // current Scores, for example 0 to 120 gives 120.
        if (this.PrevScores == 0 && data.s > 0)
        {
            this.LastScores = data.s - this.Scores;
        }
        this.Id = data.id;
        this.Status = status;
        this.EndTime = data.et;
        // The old position is kept before it is overwritten, so the UI can compare positions.
        this.LastPosition = this.Position;
        this.Position = data.n;
        this.Scores = data.s;
        this.PrevScores = data.s;
        this.PrevIndividualScore = data.su;
        this.IndividualScore = data.su;
        // Outside the active status the previous position is dropped, so no position change is
        // shown.
        if (status != TournamentEventItem.TournamentStatus.active)
        {
            this.LastPosition = 0;
        }
    }

    public override void SendAnalytics(UserTournamentResponse userTournamentResponse)
    {
        // Team points come from this part's Scores, and the user's points come from the server
        // response.
        DTOTeamTournamentEnd dtoData = new DTOTeamTournamentEnd(GameController.Instance.TeamsController.CurrentTeam)
        {
            rank = this.Position,
            tournamentType = (int)this.type,
            groupId = this.Id,
            pointsEarnedTeam = this.Scores,
            pointsEarnedUser = userTournamentResponse.data.su
        };
        MonoSingleton<AnalyticsController>.Instance.Call<ITeamTournamentHandler>(delegate (ITeamTournamentHandler x)
        {
            x.TeamTournamentEnd(dtoData);
        });
    }

    /// <summary>
    /// The level argument is ignored. The first reward's pack is returned, or null when there are
    /// no rewards.
    /// </summary>
    public override ProductsPack GetReward(int level)
    {
        if (this.rewards.Count > 0)
        {
            return this.rewards[0].pack;
        }
        return null;
    }

    public override void Save(EventData.SEvent sEvent)
    {
        base.Save(sEvent);
        sEvent.viewedFinishCutscene = this._viewedFinishCutscene;
    }

    public override void Load(EventData.SEvent sEvent)
    {
        base.Load(sEvent);
        this._viewedFinishCutscene = sEvent.viewedFinishCutscene;
    }
}
