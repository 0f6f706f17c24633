/*
 * Schedules one notification for the moment the next heart is restored, only while the game
 * reports that it is waiting for one.
 */
using UnityEngine;

namespace Notifications
{
	public class NotificationsLivesRecoveredItem : NotificationsItem
	{
		public NotificationsLivesRecoveredItem ()
		{
		}

		override public void Notify ()
		{
			int time;

			if (MonoSingleton<GameController>.Instance.IsWaitingForNextHeart (out time))
			{
				scheduleTime = time;

				MonoSingleton<GameController>.Instance.Notifications.ScheduleLocalNotification (
					scheduleTime,
					title.GetLocalized(),
					body.GetLocalized(),
					source
				);
			}
		}
	}
}
