/*
 * Grants the monthly offer's daily reward at most once per UTC day. On event start and on each
 * update, it takes the day of the last launch, or the event start date if there has been none. In
 * non-test builds it also checks reliable server time, and it checks the optional condition. If
 * the last day is before today, it opens the reward popup. The launch time and progress are stored
 * only in the popup's completion callback.
 */
using System;
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace MonthlyRewardEvent
{
	[NodeGroup("MonthlyOffer")]
	public class DailyRunnerPart : InGameEvents.EventPart
	{
		public int serverRelevantTime;

		public ConditionNode condition;

		public override void OnInit()
		{
		}

		public bool CanRun()
		{
			// A missing condition counts as satisfied.
			if (condition != null)
			{
				condition.Update();
				return condition.GetState();
			}
			return true;
		}

		public override void StartEvent()
		{
			base.StartEvent();
			LaunchTriggeredEvent();
		}

		public override void UpdateEvent()
		{
			base.UpdateEvent();
			LaunchTriggeredEvent();
		}

		public void LaunchTriggeredEvent()
		{
			int launchTime = ((MonthlyRewardItem)base.EventItem).launchTime;
			if (launchTime == 0)
			{
				launchTime = base.EventItem.StartDate;
			}
			DateTime dateTime = DateTimeUtils.UnixTimeToDateTime(launchTime).Date;
			// Only a day earlier than today passes; e.g. a launch yesterday at 23:00 UTC gives
			// yesterday's date, which is earlier than today, while any launch today returns here.
			if ((!MonoSingleton<GameController>.Instance.GameSettings.IsTest && !ReliableTimeUtility.CheckRelevantTime(serverRelevantTime)) || !CanRun() || dateTime >= DateTime.UtcNow.Date)
			{
				return;
			}
			// Captured now but written to the item only in the callback, so until the popup
			// completes the stored launchTime still holds the previous day.
			launchTime = DateTimeUtils.GetCurrentTime();
			base.EventItem.GetPart<ShowRewardPart>().ShowReward(delegate
			{
				((MonthlyRewardItem)base.EventItem).launchTime = launchTime;
				((MonthlyRewardItem)base.EventItem).rewardProgress++;
			});
		}
	}
}
