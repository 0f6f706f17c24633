/*
 * Hides the notification once the team chest finish cutscene has been viewed; otherwise updates
 * the timer text as usual.
 */
using UnityEngine;
using DG.Tweening;

public class UITeamChestTournamenNotification : UITournamentWithFlyObjectNotification {

    public UITeamChestTournamenNotification() {

    }

    protected override void UpdateTimerText() {
        var teamChest = m_TournamentEventItem.GetPart<TeamsChestPart>();
        if (teamChest.ViewedFinishCutscene) {
            gameObject.SetActive(false);
            return;
        }
        base.UpdateTimerText();
    }
}
