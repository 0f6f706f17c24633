/*
 * Schedules one notification for each remaining day of a running event, each set timeToEnd seconds
 * before that day ends.
 */
using System;
using Assets.Scripts.Quests;
using InGameEvents;
using UnityEngine;

namespace Notifications
{
	public class NotificationsBeforeDayEndItem : NotificationsItem
	{
		public string eventItem;
		public int timeToEnd;
		
		public NotificationsBeforeDayEndItem ()
		{
		}

		override public void Notify ()
		{
			EventItem item = null;
			MonoSingleton<GameController>.Instance.EventController.TryGetByKey (eventItem,out item);
			if (item && item.Started && item.Inited)
			{
				// delta is the event's remaining time in seconds, and days is that span as a
				// fractional day count.
				int delta = item.EndDate - DateTimeUtils.GetCurrentTime ();
				double days;
				TimeSpan timeSpan = new TimeSpan (0, 0, delta);
				days = timeSpan.TotalDays;

				DateTime currentDate = DateTimeUtils.UnixTimeToDateTime (DateTimeUtils.GetCurrentTime ());
				// The base time is the last moment of today, moved back by timeToEnd seconds.
				DateTime endDayDifference = new DateTime (currentDate.Year, currentDate.Month, currentDate.Day, 23, 59, 59, 999);
				endDayDifference = DateTimeUtils.UnixTimeToDateTime (DateTimeUtils.DateTimeToUnixTime (endDayDifference) - timeToEnd);
				// The day is added before scheduling, so the first notification falls tomorrow;
				// with 3.5 days remaining the loop runs for i = 0, 1 and 2 and schedules three
				// notifications.
				for (int i = 0; i < days - 1; i++)
				{
					endDayDifference = endDayDifference.AddDays (1);
					int timeInUnixTime = DateTimeUtils.DateTimeToUnixTime (endDayDifference);
					MonoSingleton<GameController>.Instance.Notifications.ScheduleLocalNotification (timeInUnixTime, title.GetLocalized (), body.GetLocalized (), source);
				}
			}
		}
	}
}
