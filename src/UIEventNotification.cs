/*
 * Drives one on-screen notification for an in-game event item. Init subscribes to the item's
 * update event and runs the handler once. Each update then does one of three things: it removes
 * this notification through the game window's controller when the event has ended, starts a
 * once-per-second countdown for timed events, or hides the timer otherwise. The countdown formats
 * the remaining time as days and hours, hours and minutes, or minutes and seconds. When it reaches
 * zero, it tells the item and stops itself.
 */
using UnityEngine;

public class UIEventNotification : MonoBehaviour
{

    public UIUpdater timerUpdater;
    public TMPro.TextMeshProUGUI timerTextElement;

    protected InGameEvents.EventItem m_Item;

    public virtual void Init(InGameEvents.EventItem item)
    {
        m_Item = item;
        // Unsubscribing before subscribing keeps a repeated Init on the same item from registering
        // the handler twice.
        m_Item.OnUpdateEvent -= OnUpdateEvent;
        m_Item.OnUpdateEvent += OnUpdateEvent;
        OnUpdateEvent();
    }

    protected virtual void OnDestroy()
    {
        m_Item.OnUpdateEvent -= OnUpdateEvent;
    }

    protected virtual void OnUpdateEvent()
    {
        if (m_Item.IsEventEnd())
        {
            OffTimer();

            var uiGameWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");
            uiGameWindow.eventNotificationController.RemoveNotification(m_Item);
            return;
        }

        if (m_Item.IsTimedEvent())
        {
            UpdateTimerElemets();
        }
        else
        {
            OffTimer();
        }
    }

    protected virtual void UpdateTimerElemets()
    {
        if (timerTextElement == null && timerUpdater == null)
            return;

        if (!m_Item.IsEventEnd())
            StartTimer();
        else
            OffTimer();
    }

    protected void StartTimer()
    {
        timerTextElement.gameObject.SetActive(true);
        timerUpdater.StartUpdater(UpdateTimerText, 1f);
    }

    protected virtual void OffTimer()
    {
        if (timerTextElement != null && timerUpdater != null)
        {
            timerUpdater.StopUpdater();
            timerTextElement.gameObject.SetActive(false);
        }
    }

    protected virtual void UpdateTimerText()
    {
        int rewardTimeLeft = GetSecondsLeft();
        // Negative remaining time is clamped to zero, so an overdue event goes straight to the end
        // branch below.
        rewardTimeLeft = rewardTimeLeft >= 0 ? rewardTimeLeft : 0;
        if (rewardTimeLeft > 0)
        {
            var ts = new System.TimeSpan(0, 0, rewardTimeLeft);
            int rewardTimerDays = ts.Days;
            int rewardTimerHours = ts.Hours;
            // Example: 90061 seconds is 1 day and 1 hour, so the days format gets (1, 1). 3700
            // seconds gives the hours format (1, 1). 125 seconds gives the minutes format (2, 5).
            if (rewardTimerDays != 0)
            {
                var format = Language.Get("TimerFormat.Days", "Common");
                timerTextElement.text = string.Format(format, rewardTimerDays, rewardTimerHours);
                return;
            }
            if (rewardTimerHours != 0)
            {
                var format = Language.Get("TimerFormat.Hours", "Common");
                timerTextElement.text = string.Format(format, rewardTimerHours, ts.Minutes);
                return;
            }
            else
            {
                var format = Language.Get("TimerFormat.Minutes", "Common");
                timerTextElement.text = string.Format(format, ts.Minutes, ts.Seconds);
                return;
            }
        }
        else
        {
            m_Item.NotificationTimerEnd();
            OffTimer();
        }
    }

    protected virtual int GetSecondsLeft()
    {
        return m_Item.GetSecondsLeft();
    }

    public virtual void OnSelect()
    {
        m_Item.ShowPopup();
    }

}
