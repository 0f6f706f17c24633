/*
 * Finishes a team chest tournament part. If the player has individual score, the tournament has
 * ended and a reward is available, the finish cutscene is played. Otherwise the tournament server
 * is asked to finish the tournament, and its answer goes to OnSuccessComplete. On an Ok answer,
 * OnSuccessComplete saves storage, runs the stored callback, sends analytics, clears the last
 * leaderboard position and flags the owning event's team chest part as having seen its finish
 * cutscene.
 */
using System;
using System.Linq;
using Tournaments.Network;
using Products;

public class TeamChestTournamentRewardPart : TeamsChestPart
{
    /// <summary>
    /// Event id used in OnSuccessComplete to find the TournamentEventItem that owns this part.
    /// </summary>
    public string tournamentID;

    public override void ProcessComplete(Action<TournamentPart> OnSuccessGetReward, bool withReward = true)
    {
        // Stored first because both branches can end in OnSuccessComplete, which invokes this
        // callback.
        this.m_OnSuccessGetReward = OnSuccessGetReward;
        // All four conditions must hold to take the cutscene path; in that path FinishTournament
        // is not called from here.
        if (withReward && this.IndividualScore > 0 && this.Status == TournamentEventItem.TournamentStatus.end && this.GetReward() != null)
        {
            this.PlayCutScene();
        }
        else
        {
            GameServer.Instance.TournamentServer.FinishTournament(this.Id, new Action<UserTournamentResponse>(this.OnSuccessComplete));
        }
    }

    public override void OnSuccessComplete(UserTournamentResponse data)
    {
        if (data.Status == GameServerResponseStatus.Ok)
        {
            UnityEngine.Debug.LogFormat("Tournament {0} finish {1} ", new object[]
            {
                this.Id,
                data.data.st
            });
            MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.SaveAll(false);
            EventHelper.SafeCall<TournamentPart>(this.m_OnSuccessGetReward, this);
            this.SendAnalytics(data);
            this.ClearLastPositionByLeaderboard(0);
            // Takes the first event whose id equals tournamentID, or null if none matches.
            TournamentEventItem events = GameController.Instance.EventController.GetEvents<TournamentEventItem>((TournamentEventItem x) => x.id == this.tournamentID).FirstOrDefault();
            // The event's part is flagged only when its Id equals this part's Id, so a part with
            // another Id keeps its flag.
            if (events != null && events.GetPart<TeamsChestPart>().Id == this.Id)
            {
                events.GetPart<TeamsChestPart>().ViewedFinishCutscene = true;
            }
        }
        else if (data.code == 102)
        {
            // For response code 102 the part only logs and still invokes the callback, skipping
            // the save, analytics and leaderboard clearing of the Ok branch.
            UnityEngine.Debug.LogFormat("Tournament {0} has been took {1} ", new object[]
            {
                this.Id,
                data.data.st
            });
            EventHelper.SafeCall<TournamentPart>(this.m_OnSuccessGetReward, this);
        }
    }
}
