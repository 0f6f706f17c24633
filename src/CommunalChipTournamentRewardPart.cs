/*
 * Communal variant of the chip reward part. It counts CommunalScore rather than Scores, and while
 * any reward is still unreceived it requests the leaderboard and runs the base reward check from
 * that request's callback.
 */
using System.Linq;
using Assets.Scripts.Cutscene;
using InGameEvents;
using UnityEngine;

[NodeGroup("Tournament")]
public class CommunalChipTournamentRewardPart : ChipTournamentRewardPart
{
    protected override void CheckForNewRewardReceived()
    {
        if (!IsAllRewardsReceived())
        {
            _tournamentPart.GetLeaderBoard(OnGetLeaderBoard);
        }
    }

    public override int GetCollectedChipCount()
    {
        return _tournamentPart.CommunalScore;
    }

    /// <summary>
    /// Reads each reward's Received flag; with no rewards it returns true, so no leaderboard
    /// request is made.
    /// </summary>
    private bool IsAllRewardsReceived()
    {
        return rewards.All(x => x.Received);
    }

    /// <summary>
    /// The leaderboard data is not read here; the callback only triggers the base check.
    /// </summary>
    private void OnGetLeaderBoard(Tournaments.Network.TournamentLeaderBoardData leaderBoard)
    {
        base.CheckForNewRewardReceived();
    }
}
