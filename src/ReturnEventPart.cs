/*
 * On init, asks the event item to show its popup once if any reward is not yet received and its
 * level has been reached by the number of whole days since the event start.
 */
using Assets.Scripts.Cutscene;
using InGameEvents;
using System;
using UnityEngine;

[NodeGroup("Other")]
public class ReturnEventPart : EventPart
{
    public override void OnInit()
    {
        var rewardPart = EventItem.GetPart<RewardPart>();
        for (int i = 0; i < rewardPart.rewards.Count; i++)
        {
            var rewardPack = rewardPart.rewards[i];
            if (!rewardPart.IsRewardReceived(i) && GetCurrentEventDay() >= rewardPack.level)
            {
                EventItem.ShowPopup();
                break;
            }
        }
    }

    /// <summary>
    /// Counts whole 24-hour spans from the exact start time, with no snap to the start of the day.
    /// </summary>
    public int GetCurrentEventDay()
    {
        DateTime startDate = DateTimeUtils.UnixTimeToDateTime(EventItem.StartDate);
        var todayTime = DateTime.UtcNow - startDate;
        return todayTime.Days;
    }
}
