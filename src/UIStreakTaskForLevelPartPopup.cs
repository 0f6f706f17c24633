/*
 * Special-event popup tied to the level's task window, showing the current streak tier and a
 * countdown in every timer text. Init also starts the timer. OpenWindow opens only when the event
 * is active for this level and at least one win exists. ShowPopup closes the task window for the
 * current complexity and opens the event's own popup.
 */
using System;
using System.Collections.Generic;
using InGameEvents;
using Streak;
using TMPro;
using UnityEngine;

public class UIStreakTaskForLevelPartPopup : UISpecialEventPopup
{
    [Header("UIStreakTaskForLevelPartPopup")]
    public UIStreakItem[] items;

    [SerializeField]
    private List<TMP_Text> _timerTexts;

    public override void Init(CompositeEventItem specialEvent)
    {
        base.Init(specialEvent);
        StartTimer();
    }

    public override void OpenWindow()
    {
        var streakingEvent = Item as StreakEventItem;
        var level      = streakingEvent.CurrentLevel - 1;
        // Otherwise the window is not opened at all.
        if (streakingEvent.IsActive && level >= 0)
        {
            base.OpenWindow();
            for (var i = 0; i < streakingEvent.reward.ChildPacks.Count; i++)
            {
                var active = i == level;
                items[i].gameObject.SetActive(active);
                // Runs on every open; UIStreakItem's own guard keeps rewards from being spawned
                // twice.
                items[i].Init(streakingEvent.reward.ChildPacks[i]);
            }
        }
    }

    public override void ShowPopup()
    {
        var complexity = Match3Engine.LevelLoadController.currLevelBalance.complexity;
        // Complexity 0 gives "TasksForLevel" and complexity 2 gives "TasksForLevel2".
        var key  = complexity == 0 ? "TasksForLevel" : $"TasksForLevel{complexity}";
        var popup = MonoSingleton<UIMainController>.Instance.GetWindow<UIMatch3TaskWindow>(key);
        if (popup != null)
        {
            popup.CloseWindow();
        }
        
        // Opens even when no task window was found.
        m_Item.GetSpecialEventPopup().OpenPopup();
    }

    protected override void UpdateTimerText()
    {
        var secondsLeft = GetSecondsLeft();
        // Negative values are clamped to 0, so the check below always passes.
        secondsLeft = secondsLeft >= 0 ? secondsLeft : 0;

        if (secondsLeft >= 0)
        {
            // Example: 90061 seconds is 1 day, 1 hour, 1 minute and 1 second, so the days format
            // is filled with 1 and 1.
            var timeSpan = new TimeSpan(0, 0, secondsLeft);
            var days     = timeSpan.Days;
            var hours    = timeSpan.Hours;
            
            for (int i = 0; i < _timerTexts.Count; i++)
            {
                // Uses the largest nonzero unit and the next one below it; every label gets the
                // same text.
                if (days != 0)
                {
                    var localization = Language.Get("TimerFormat.Days", "Common");
                    _timerTexts[i].text      = string.Format(localization, days, hours);
                }
                else if (hours != 0)
                {
                    var localization = Language.Get("TimerFormat.Hours", "Common");
                    _timerTexts[i].text      = string.Format(localization, hours, timeSpan.Minutes);
                }
                else
                {
                    var localization = Language.Get("TimerFormat.Minutes", "Common");
                    _timerTexts[i].text      = string.Format(localization, timeSpan.Minutes, timeSpan.Seconds);
                }
            }

        }
    }
}
