/*
 * Schedules up to two daily-bonus reminders: one a fixed offset after the last claim and one a set
 * offset from now. Both body keys are filled with the current day number.
 */
using UnityEngine;

namespace Notifications
{
	public class NotificationsDailyBonusItem : NotificationsItem
	{
		public NotificationsLocalizationPair body24;

		public NotificationsDailyBonusItem ()
		{
		}

		override public void Notify ()
		{
			DailyBonusController dailyBonusController = MonoSingleton<DailyBonusController>.Instance;
			int day = dailyBonusController.day;
			int lastTime = dailyBonusController.lastTime;
			int currentTime = DateTimeUtils.GetCurrentTime ();
			// lastTime goes through UnixTimeToLocalTime before offsetFixed is added; this sum is
			// also the reference point for the second reminder's check.
			int time12h = DateTimeUtils.UnixTimeToLocalTime (lastTime) + dailyBonusController.Settings.offsetFixed;
			int time24h = currentTime + dailyBonusController.Settings.offset24;
			// The first reminder needs a positive fixed offset, a day counter above zero and a
			// time still ahead.
			if (dailyBonusController.Settings.offsetFixed > 0 && day > 0 && currentTime < time12h)
			{
				NotificationsLocalizationPair formattedPair = body;
				formattedPair.Key = string.Format (body.Key, day);

				scheduleTime = time12h;

				string notificationBody = formattedPair.GetLocalized ();
				string notificationTitle = title.GetLocalized ();

				MonoSingleton<GameController>.Instance.Notifications.ScheduleLocalNotification (
					scheduleTime,
					notificationTitle,
					notificationBody,
					source
				);
			}
			// The second reminder must land more than minOffsetDifference after the first. For
			// example, with now 1000, offset24 500, time12h 1200 and minOffsetDifference 200, 1500
			// > 1400, so it is scheduled. This check applies even when the first reminder was not
			// sent.
			if (dailyBonusController.Settings.offset24 > 0 && time24h > time12h + dailyBonusController.Settings.minOffsetDifference)
			{
				NotificationsLocalizationPair formattedPair24 = body24;
				formattedPair24.Key = string.Format (body24.Key, day);

				scheduleTime = time24h;

				string notificationBody = formattedPair24.GetLocalized ();
				string notificationTitle = title.GetLocalized ();

				MonoSingleton<GameController>.Instance.Notifications.ScheduleLocalNotification (
					scheduleTime,
					notificationTitle,
					notificationBody,
					source
				);
			}
		}
	}
}
