/*
 * Schedules a notification for every built timed business item that is not yet ready, at the
 * moment its remaining time runs out. The body key is a format string filled with the item's id,
 * so each item gets its own localized text.
 */
using Business;
using UnityEngine;
using UnityEngine.UI;
using InGameEvents;

namespace Notifications
{
	public class NotificationsBusinessItem : NotificationsItem
	{
		public NotificationsBusinessItem ()
		{
		}

		override public void Notify ()
		{
			if (MonoSingleton<GameController>.Instance.BuildManager.items == null) return;

			for (int i = 0; i < MonoSingleton<GameController>.Instance.BuildManager.items.Count; i++)
			{
				// Items that are not TimedBusinessItem come out as null and are skipped.
				var item = MonoSingleton<GameController>.Instance.BuildManager.items [i] as TimedBusinessItem;

				if (item != null)
				{
					if(item.CurrentState != Business.BusinessItem.State.Built)
					{
						continue;
					}

					if(item.Ready())
					{
						continue;
					}

					int leftTime = item.GetLeftTime();

					NotificationsLocalizationPair formattedPair = body; 
					formattedPair.Key = string.Format(body.Key, item.id);

					// Adds the item's left time to the current time to give an absolute time in
					// seconds.
					scheduleTime = DateTimeUtils.GetCurrentTime() + leftTime;

					MonoSingleton<GameController>.Instance.Notifications.ScheduleLocalNotification (
						scheduleTime,
						title.GetLocalized(),
						formattedPair.GetLocalized(),
						source
					);
				}
			}
		}
	}
}
