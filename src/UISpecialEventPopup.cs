/*
 * Base popup for special events, built from a composite item's level part and reward part. Init
 * caches both parts and sets up the level button and the countdown. Every OpenWindow runs
 * UpdateElements, which compares the player's match-3 level with the event's levels. It grants the
 * first reached, unreceived reward through ReceivReward, stores the progress, and hides the level
 * button once all levels are passed. Opening also subscribes to the button click and may send a
 * show-up analytics event; closing unsubscribes and resets IsAutoOpen.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class UISpecialEventPopup : UIEventWindow, IIsAutoOpen
{
    [Header("Analytics")]
    public bool trackSpecialEventShowUp = true;

    [Header("UISpecialEventPopup")]
    public UIAdditionalMatch3Button match3Button;
    public TMP_Text timerTextElement;
    public UIUpdater timerUpdater;
    public UIProgress progressBar;
    public TMP_Text descriptionText;

    public UpdateElementEvent progressEvent;

    [Serializable]
    public class UpdateElementEvent : UnityEvent<InGameEvents.CompositeEventItem> { }

    protected LevelEventPart m_LevelPart;
    protected RewardPart m_RewardPart;
    protected bool init = false;

    public bool IsAutoOpen { get; set; }

    public override void Init(InGameEvents.CompositeEventItem specialEvent)
    {
        base.Init(specialEvent);
        m_LevelPart = m_Item.GetPart<LevelEventPart>();
        m_RewardPart = m_Item.GetPart<RewardPart>();
        init = true;
        OnInit(specialEvent);
    }

    protected virtual void OnInit(InGameEvents.CompositeEventItem specialEvent)
    {
        InitElements();
    }

    public virtual void InitElements()
    {
        if (match3Button != null)
        {
            if (m_LevelPart != null)
            {
                match3Button.type = m_LevelPart.match3Data.type;
                match3Button.key = m_LevelPart.match3Data.key;
                // OnEnable is called directly after type and key are assigned, so the button's
                // enable logic sees the new values.
                match3Button.OnEnable();
            }
            else
            {
                match3Button.gameObject.SetActive(false);
            }
        }

        if (timerTextElement != null)
        {
            if (m_Item.IsTimedEvent())
            {
                timerTextElement.gameObject.SetActive(true);
                StartTimer();
            }
            else
            {
                timerTextElement.gameObject.SetActive(false);
            }
        }
    }

    public virtual void UpdateElements()
    {
        if (m_LevelPart != null)
        {
            // matchLevel is the value GetMatch3Level returns, minus one. With match3Data.level at
            // 10 and a returned 10, matchLevel is 9 and allLevelsPassed holds, since 9 + 1 >= 10.
            // A returned 5 gives 4, which is not passed.
            var matchLevel = MonoSingleton<GameController>.Instance.GetMatch3Level(m_LevelPart.match3Data.key, m_LevelPart.match3Data.type) - 1;

            if (progressBar)
            {
                progressBar.SetData(m_LevelPart.match3Data.level, matchLevel, m_LevelPart.Progress);
            }

            if (m_RewardPart != null)
            {
                // Each call handles only the first reward whose level is at or below matchLevel
                // and that is not yet received; any others wait for a later UpdateElements.
                int index = m_RewardPart.rewards.FindIndex(x => x.level <= matchLevel && !x.Received);
                if (index != -1)
                {
                    ReceivReward(index);
                }
            }

            m_LevelPart.Progress = matchLevel;

            bool allLevelsPassed = (matchLevel + 1) >= m_LevelPart.match3Data.level;
            if (match3Button)
            {
                match3Button.gameObject.SetActive(!allLevelsPassed);
            }
        }

        // progressEvent fires on every call, even when the item has no level part.
        progressEvent.Invoke(m_Item);
    }

    protected virtual void StartTimer()
    {
        if (timerUpdater == null)
        {
            // Falls back to a UIUpdater on the timer text object when none is assigned.
            timerUpdater = timerTextElement.GetComponent<UIUpdater>();
        }
        timerUpdater.StopUpdater();
        timerUpdater.StartUpdater(UpdateTimerText, 1f);
    }

    protected virtual void UpdateTimerText()
    {
        int rewardTimeLeft = GetSecondsLeft();
        rewardTimeLeft = rewardTimeLeft >= 0 ? rewardTimeLeft : 0;
        if (rewardTimeLeft >= 0)
        {
            // Unlike the notification timer, zero is shown as zero minutes and seconds and ends
            // nothing. For example, 7260 seconds gives the hours format with (2, 1).
            var ts = new System.TimeSpan(0, 0, rewardTimeLeft);
            int rewardTimerDays = ts.Days;
            int rewardTimerHours = ts.Hours;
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
    }

    protected virtual int GetSecondsLeft()
    {
        return m_Item.GetSecondsLeft();
    }

    protected virtual void ReceivReward(int reward)
    {
        m_RewardPart.ApplyReward(reward);
    }

    public virtual void OnStartLevel()
    {
        ClosePopupAccepted();
    }

    public override void OpenWindow()
    {
        base.OpenWindow();

        UpdateElements();

        if (match3Button)
        {
            // Subscribed on every open and removed in CloseWindow, so opens and closes must
            // alternate to keep a single handler.
            match3Button.OnClick += OnStartLevel;
        }

        if (trackSpecialEventShowUp)
        {
            TrackPopupShowUp();
        }
    }

    public virtual void TrackPopupShowUp()
    {
        if (m_Item != null)
        {
            MonoSingleton<AnalyticsController>.Instance.Call<ISpecialEventHandler>(x =>
            {
                // isAuto is 0 for an automatic open and 1 otherwise.
                x.SpecialEventShowUp(new DTOSpecialEventShowUp(m_Item) { isAuto = IsAutoOpen ? 0 : 1 });
            });
        }
    }

    public override void CloseWindow()
    {
        base.CloseWindow();

        if (match3Button)
        {
            match3Button.OnClick -= OnStartLevel;
        }
        // Reset so the next open counts as manual unless the opener sets the flag again.
        IsAutoOpen = false;
    }

    public virtual void ShowPopup()
    {
        ClosePopupAccepted();
        m_Item.ShowPopup();
    }

}
