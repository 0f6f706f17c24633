/*
 * Notification for items that have a reward part. The timer text only updates when that part
 * exists, and the element hides itself once the reward is no longer available.
 */
using UnityEngine;

public class UIRewardEventNotification : UIEventNotification
{
    protected RewardPart m_rewardPart;

    public override void Init(InGameEvents.EventItem item)
    {
        base.Init(item);
        m_rewardPart = (item as InGameEvents.CompositeEventItem)?.GetPart<RewardPart>();
    }

    protected override void UpdateTimerText()
    {
        if (m_rewardPart == null)
            return;

        base.UpdateTimerText();

        if (!m_rewardPart.IsAvailable)
        {
            gameObject.SetActive(false);
        }
    }
}
