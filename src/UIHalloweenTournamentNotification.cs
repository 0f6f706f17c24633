/*
 * Keeps the notification's timer running while time remains and hides the whole notification once
 * no seconds are left, stopping its updater first.
 */
using UnityEngine;
using DG.Tweening;

public class UIHalloweenTournamentNotification : UITournamentNotification {

    public UIHalloweenTournamentNotification() {

    }

    protected override void UpdateTimerElemets() {
        // Returns only when both the timer text and the updater are missing.
        if(timerTextElement == null && timerUpdater == null) return;

        if(GetSecondsLeft() <= 0) {
            OffTimer();
        }
        else {
            StartTimer();
        }
    }

    protected override void OffTimer() {
        if (timerUpdater)
            timerUpdater.StopUpdater();
        gameObject.SetActive(false);
    }
}
