/*
 * Shows task progress for the cascade chests event. Init caches the task logic and starts the
 * timer. UpdateElements pulls progress from the task logic into the collect item, fills the main
 * bar toward the final reward's level, and fills the circle bar of the chest being worked toward.
 * It also hides the match-3 button once the final level is reached and raises progressEvent.
 * ShowPopup hides the level's task window and opens the event popup with the HUD kept visible. The
 * accepted path starts match-3 and restores HUD hiding once that popup begins closing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Match3Engine;

public class CascadeChestsTasksForLevelPart : UISpecialEventPopup
{
    [SerializeField]
    protected List<GameObject> chests;
    [SerializeField]
    protected List<UIProgressBarCircle> circleBars;
    [SerializeField]
    protected List<TMP_Text> timerTexts;
    private InGameEvents.CollectEventItem m_collectItem;
    private Match3TaskLogic m_match3TaskLogic;

    public override void Init(InGameEvents.CompositeEventItem specialEvent)
    {
        base.Init(specialEvent);
        m_match3TaskLogic = m_Item.GetPart<Match3TaskLogic>();
        m_collectItem = m_Item as InGameEvents.CollectEventItem;
        StartTimer();
    }
    public override void UpdateElements()
    {
        m_collectItem.Progress = m_match3TaskLogic.Progress;
        var currentProgress = m_collectItem.Progress;
        if (progressBar)
        {
            progressBar.SetData(GetLevelCount(), currentProgress, currentProgress, true, false);
        }
        SetValueOfProgressBars();
        var complete = currentProgress >= GetLevelCount();
        if (match3Button != null)
        {
            match3Button.gameObject.SetActive(!complete);
        }
        progressEvent.Invoke(m_collectItem);
    }
    /// <summary>
    /// The whole event is measured against the last reward's level. Without a reward part the goal
    /// is 0, so any progress counts as complete.
    /// </summary>
    protected int GetLevelCount()
    {
        if (m_RewardPart == null)
        {
            return 0; 
        }
        return m_RewardPart.rewards[m_RewardPart.rewards.Count - 1].level;
    }
    /// <summary>
    /// Hides every chest, then fills only the circle bar of the first reward not yet reached and
    /// shows its chest. When every level is reached, all chests stay hidden. Values are relative to
    /// the previous level: with levels 3 and 6, progress 4 and last progress 3 give need 3, current
    /// 1 and last 0.
    /// </summary>
    protected void SetValueOfProgressBars()
    {
        if (circleBars.Count == 0) return;
        for (int i = 0; i < chests.Count; i++)
        {
            chests[i].SetActive(false);
        }
        
        for (int i = 0; i < m_RewardPart.rewards.Count; i++)
        {
            if (m_collectItem.Progress < m_RewardPart.rewards[i].level)
            {
                if (i == 0)
                {
                    circleBars[i].SetData(m_RewardPart.rewards[i].level, m_collectItem.Progress, m_collectItem.LastProgress, true, false);
                }
                else
                {
                    int needValue, currentValue, lastValue;
                    needValue = m_RewardPart.rewards[i].level - m_RewardPart.rewards[i - 1].level;
                    currentValue = m_collectItem.Progress - m_RewardPart.rewards[i - 1].level;
                    lastValue = m_collectItem.LastProgress - m_RewardPart.rewards[i - 1].level;
                    circleBars[i].SetData(needValue, currentValue, lastValue, true, false) ;
                }
                chests[i].SetActive(true);
                break;
            }
        }
    }
    /// <summary>
    /// The task window name depends on the level's complexity: 0 gives "TasksForLevel" and 2 gives
    /// "TasksForLevel2". hideHUDOnOpen is cleared before opening so the event popup does not hide
    /// the HUD.
    /// </summary>
    public override void ShowPopup()
    {
        var level = LevelLoadController.currLevelBalance.complexity;
        var tempName = level == 0 ? "TasksForLevel" : "TasksForLevel" + level;
        var window = MonoSingleton<UIMainController>.Instance.GetWindow<UIMatch3TaskWindow>(tempName);
        if (window != null)
        {
            window.HideWindowImmediately();
        }
        (Item.GetSpecialEventPopup() as UISpecialEventPopup).hideHUDOnOpen = false;
        Item.GetSpecialEventPopup().OpenPopup(x =>
        {
            OnAccepted(x);
        }, true);
    }
    /// <summary>
    /// The coroutine runs on the GameController instance, so it is not stopped when this object is
    /// disabled or destroyed.
    /// </summary>
    protected virtual void OnAccepted(PopupCallbackParameters param)
    {
        if (param.CallbackType == PopupCallbackType.Accepted)
        {
            MonoSingleton<GameController>.Instance.StartCoroutine(AcceptedRoutine());
        }            
    }
    protected IEnumerator AcceptedRoutine()
    {
        UIGameWindow gameUI = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");
        gameUI.OnStartMatch3ButtonClick();
        // The flag is restored only once the event popup reaches its close animation, so the popup
        // keeps the HUD visible for its whole time on screen.
        yield return new WaitUntil(() =>Item.GetSpecialEventPopup().CurrentState == UIBaseWindow.WindowState.CloseAnimation);
        (Item.GetSpecialEventPopup() as UISpecialEventPopup).hideHUDOnOpen = true;
    }
    /// <summary>
    /// Negative time is clamped to zero. The format is chosen by the largest nonzero unit. For
    /// example, 90061 seconds shows days and hours (1, 1), 3700 seconds shows hours and minutes (1,
    /// 1), and 125 seconds shows minutes and seconds (2, 5). Every timer text gets the same string.
    /// </summary>
    protected override void UpdateTimerText()
    {
        var secondsLeft = GetSecondsLeft();
        secondsLeft = secondsLeft >= 0 ? secondsLeft : 0;
        if (secondsLeft >= 0)
        {
            var time = new TimeSpan(0, 0, secondsLeft);
            var days = time.Days;
            var hours = time.Hours;
            for (int i = 0; i < timerTexts.Count; i++)
            {
                if (days != 0)
                {
                    string timeText = Language.Get("TimerFormat.Days", "Common");
                    timerTexts[i].text = string.Format(timeText, days, hours);
                }
                else if (hours != 0)
                {
                    string timeText = Language.Get("TimerFormat.Hours", "Common");
                    timerTexts[i].text = string.Format(timeText, hours, time.Minutes);
                }
                else
                {
                    string timeText = Language.Get("TimerFormat.Minutes", "Common");
                    timerTexts[i].text = string.Format(timeText, time.Minutes, time.Seconds);
                }
            }
        }
    }
    /// <summary>
    /// The window opens only while the collect item is active.
    /// </summary>
    public override void OpenWindow()
    {
        if (m_collectItem.IsActive)
        {
            base.OpenWindow();
        }
    }
}
