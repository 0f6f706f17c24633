/*
 * Finishes a tournament stage either by playing the reward cutscene or by asking the server to
 * finish the tournament directly.
 */
using Assets.Scripts.Cutscene;
using System;

[Serializable]
[NodeGroup("Tournament")]
public class TournamentRewardPart : TournamentPart {

    public TournamentRewardPart() {
    }

    public override void ProcessComplete(Action<TournamentPart> OnSuccessGetReward, bool withReward = true) {
        m_OnSuccessGetReward = OnSuccessGetReward;
        // A zero score or a missing reward skips the cutscene and goes straight to the server.
        if (withReward && Scores > 0 && GetReward() != null) {
            PlayCutScene();
        }
        else {
            GameServer.Instance.TournamentServer.FinishTournament(Id, OnSuccessComplete);
        }
    }
}
