/*
 * Schedules one notification timeToEnd seconds before the event found by the eventItem key ends,
 * provided that event has started and is initialised.
 */
using UnityEngine;
using Assets.Scripts.Quests;
using InGameEvents;
using UnityEngine.SocialPlatforms;

namespace Notifications
{
	public class NotificationsEventEndItem : NotificationsItem
	{
		public string eventItem;
		public int timeToEnd;

		public NotificationsEventEndItem ()
		{
		}

		override public void Notify ()
		{
			EventItem item = null;
			MonoSingleton<GameController>.Instance.EventController.TryGetByKey (eventItem,out item);
			if(item && item.Started && item.Inited)
			{
				// For example, EndDate 50000 with timeToEnd 3600 gives 46400; nothing here drops a
				// time that has already passed.
				int scheduleTimeEnd = item.EndDate - timeToEnd;
				MonoSingleton<GameController>.Instance.Notifications.ScheduleLocalNotification (
					scheduleTimeEnd,
					title.GetLocalized (),
					body.GetLocalized (),
					source
				);
			}
		}
	}
}
