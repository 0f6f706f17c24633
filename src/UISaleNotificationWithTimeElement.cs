/*
 * Adds a countdown to a sale notification. Timed offers start a repeating updater that rewrites
 * the remaining time and hides the icon once the offer expires. Untimed offers stop the updater
 * and hide the timer text.
 */
using UnityEngine;
using System;

public class UISaleNotificationWithTimeElement : UISaleNotificationElement
{
    [SerializeField]
    protected UIUpdater _timerUpdater;
    [SerializeField]
    protected TMPro.TMP_Text _timerTextElement;

    protected override void OnOriginSet()
    {
        base.OnOriginSet();

        UpdateTimerElemets();
    }

    private void UpdateTimerElemets()
    {
        if (Origin.IsTimedOffer())
        {
            if (_timerTextElement != null)
            {
                _timerTextElement.gameObject.SetActive(true);
            }
            // Registers UpdateTimerText as a repeating callback with 1 as its interval argument.
            _timerUpdater.StartUpdater(UpdateTimerText, 1);
        }
        else
        {
            _timerUpdater.StopUpdater();
            if (_timerTextElement != null)
            {
                _timerTextElement.gameObject.SetActive(false);
            }
        }
    }

    protected virtual void UpdateTimerText()
    {
        // An expired offer, or one with negative seconds left, hides the whole icon.
        if (Origin.Expired || Origin.GetSecondsLeft() < 0)
        {
            gameObject.SetActive(false);
            return;
        }

        var seconds = Origin.GetSecondsLeft();
        if (seconds >= 0 && _timerTextElement != null)
        {
            var span = new TimeSpan(0, 0, seconds);
            var hours = (int)Math.Floor(span.TotalHours);
            // Shows hours and minutes when at least one hour is left, otherwise minutes and
            // seconds. For example, 3725 s gives "01:02" and 125 s gives "02:05". Hours are not
            // wrapped at a day, so 90000 s gives "25:00".
            _timerTextElement.text = hours <= 0 ? string.Format("{0:00}:{1:00}", span.Minutes, span.Seconds) : string.Format("{0:00}:{1:00}", hours, span.Minutes);
        }
    }
}
