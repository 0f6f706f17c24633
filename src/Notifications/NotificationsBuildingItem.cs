/*
 * Schedules a notification at the end time of every quest of the current day that is still
 * building and has time left.
 */
using Assets.Scripts.Quests;
using UnityEngine;
  
namespace Notifications
{
	public class NotificationsBuildingItem : NotificationsItem
	{
		public NotificationsBuildingItem ()
		{
		}

		override public void Notify ()
		{
			Day day = GetCurrentDay ();

			foreach (Assets.Scripts.Quests.Quest quest in day.Quests.Values)
			{
				if (quest.Status != Quest.State.Building)
				{
					continue;
				}

				int remainingTime = quest.GetRemainingTime ();

				// Quests with no remaining time are skipped.
				if (remainingTime <= 0)
				{
					continue;
				}

				scheduleTime = quest.GetEndTime ();

				MonoSingleton<GameController>.Instance.Notifications.ScheduleLocalNotification (
					scheduleTime,
					title.GetLocalized(),
					body.GetLocalized(),
					source
				);
			}
		}

		/// <summary>
		/// Reads the current day of the current chapter from the QuestSystem singleton.
		/// </summary>
		private Day GetCurrentDay ()
		{
			QuestSystem questSystem = MonoSingleton<QuestSystem>.Instance;
			Chapter chapter = questSystem.GetCurrentChapter();
			return chapter.GetCurrentDay();
		}
	}
}
