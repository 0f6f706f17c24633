/*
 * Base window for collect events that shows the event's progress, a countdown and reward tooltips.
 * Init caches the collect item and its RewardPart and starts the timer, so Init must run before
 * OpenWindow or ShowTooltip.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class UICollectEventWindowBase : UIEventWindow
{
    [Space]
    public string tooltipPopupName = "RewardTooltip";

    public TextMeshProUGUI    countText;

    public RectTransform      tooltipPosition;
    public string             tooltipTextKey;

    public TMP_Text           timerTextElement;
    public UIUpdater          timerUpdater;

    protected InGameEvents.CollectEventItem m_CollectItem;
    protected RewardPart      m_RewardPart;

    public override void Init(InGameEvents.CompositeEventItem item)
    {
        base.Init(item);

        m_CollectItem = (InGameEvents.CollectEventItem) Item;
        m_RewardPart  = m_CollectItem.GetPart<RewardPart>();

        StartTimer();
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
		UpdateCount();
    }

    public void UpdateCount()
    {
        if (countText != null)
        {
            // Shows the item's Progress as a plain number; a window without countText skips this
            // step.
            countText.text = m_CollectItem.Progress.ToString();
        }
    }

    public virtual void ShowTooltip(int index = -1)
    {
        RewardEventData reward = null;
        // With the default index of -1, the first reward not yet received is shown; if every
        // reward has been received, nothing opens.
        if (index == -1)
        {
            for (int i = 0; i < m_RewardPart.rewards.Count; i++)
            {
                if (!m_RewardPart.rewards[i].Received)
                {
                    reward = m_RewardPart.rewards[i];
                    break;
                }
            }
        } else
        {
            reward = m_RewardPart.rewards[index];
        }
        
        if (reward != null)
        {
            UIRewardTooltipPopup tooltip = MonoSingleton<UIMainController>.Instance.GetWindow<UIRewardTooltipPopup>(tooltipPopupName);
            tooltip.SetData<Products.Product>(reward.pack.Products, tooltipPosition.position);

            // A tooltip with text opens only when tooltipTextKey is set and points are still
            // needed. A reward level of 50 and progress of 30 fill the text with 20; at progress
            // 50 or more the tooltip stays closed.
            if (tooltip is UIRewardTooltipPopupWithText)
            {
                if (!string.IsNullOrEmpty(tooltipTextKey))
                {
                    //Text установили и он не пустой
                    int needed = reward.level - m_CollectItem.Progress;
                    if (needed > 0)
                    {
                        (tooltip as UIRewardTooltipPopupWithText).text.text = string.Format(Language.Get(tooltipTextKey, "Events"), needed);
                        tooltip.OpenPopup();
                    }
                }
            } else
            {
                tooltip.OpenPopup();
            }
        }
    }

    protected virtual void StartTimer()
    {
        // Windows without timer elements skip the countdown.
        if (timerTextElement == null || timerUpdater == null)
        {
            return;
        }

        timerUpdater.StopUpdater();
        timerUpdater.StartUpdater(UpdateTimerText);
    }

    protected void UpdateTimerText()
    {
        // Negative remaining time is shown as zero, and TextUtils formats the seconds.
        int secondsLeft = m_Item.GetSecondsLeft();
        secondsLeft = secondsLeft >= 0 ? secondsLeft : 0;
        
        if (secondsLeft >= 0)
        {
            timerTextElement.text = TextUtils.SecondsToText(secondsLeft);
        }
    }
}
