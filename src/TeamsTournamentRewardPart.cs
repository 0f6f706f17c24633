/*
 * Plays the reward cut scene on completion when rewards are wanted, Scores is positive and a
 * reward exists; otherwise finishes the tournament on the server.
 */
using System;
using Tournaments.Network;

public class TeamsTournamentRewardPart : TeamTournamentPart
{
    public override void ProcessComplete(Action<TournamentPart> OnSuccessGetReward, bool withReward = true)
    {
        m_OnSuccessGetReward = OnSuccessGetReward;
        if (withReward && Scores > 0 && GetReward() != null)
        {
            PlayCutScene();
        }
        else
        {
            GameServer.Instance.TournamentServer.FinishTournament(Id, OnSuccessComplete);
        }
    }
}
