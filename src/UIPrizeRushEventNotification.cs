/*
 * Event notification icon for a prize-rush event that hides itself once every reward is received.
 * This is checked at init and on each event update.
 */
using InGameEvents;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIPrizeRushEventNotification : UIEventNotification
{
    protected LevelEventPart _levelEventPart;
    private RewardPart _rewardPart;

    public override void Init(EventItem item)
    {
        base.Init(item);
        _levelEventPart = (item as CompositeEventItem)?.GetPart<LevelEventPart>();
        _rewardPart = (item as CompositeEventItem)?.GetPart<RewardPart>();

        HideIconIfAllRewardsReceived();
    }

    protected override void OnUpdateEvent()
    {
        base.OnUpdateEvent();
        HideIconIfAllRewardsReceived();
    }

    private void HideIconIfAllRewardsReceived()
    {
        // Does nothing unless the item is a composite event with both a level part and a reward
        // part. Nothing here shows the icon again once it is hidden.
        if (_levelEventPart == null || _rewardPart == null)
            return;

        if (gameObject != null && _rewardPart.IsAllRewardsReceived())
        {
            gameObject.SetActive(false);
        }
    }
}
