/*
 * Implements INotificationSystem on Android through the Area730 notifications plugin. Scheduling
 * turns an absolute time in seconds into a delay, copies every presentation setting from the
 * NotificationsSource onto a builder, and hands the built notification to the plugin. Each
 * scheduled notification gets a new id from a counter kept in PlayerPrefs, so ids keep increasing
 * across sessions.
 */
using System;
using InGameEvents;
using Assets.Scripts.Quests;
using UnityEngine;
using Area730.Notifications;
using Business;

namespace Notifications
{
	public class AndroidNotificationSystem : INotificationSystem
	{
		private const string PP_ANDROID_LAST_NOTIFICATION_ID = "AndroidLastNotificationId";
		
		public AndroidNotificationSystem()
		{
		}

		public void CancelAllLocalNotifications()
		{
			// Exceptions from the plugin are logged and not rethrown.
			try
			{
				AndroidNotifications.cancelAll();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		public void RegisterForNotifications()
		{
			// nothing here
		}

		public void ScheduleLocalNotification(
			long scheduleTime,
			string title,
			string body,
			NotificationsSource source
		)
		{
			// scheduleTime and GetCurrentTime are both in seconds; times already reached or passed
			// are dropped without scheduling.
			long delay = scheduleTime - DateTimeUtils.GetCurrentTime();
			if (delay <= 0)
			{
				return;
			}

			NotificationBuilder notificationBuilder = new NotificationBuilder(GetNextId(), title, body);
			// The builder takes its delay in milliseconds.
			notificationBuilder.setDelay(delay*1000);
			notificationBuilder.setTitleColor(source.titleColorKey);
			notificationBuilder.setBodyColor(source.bodyColorKey);
			notificationBuilder.setSmallIcon(source.smallIcon);
			notificationBuilder.setLargeIcon(source.largeIcon);
			notificationBuilder.setBackground(source.background);
			notificationBuilder.setChannelId(source.channelId);
			notificationBuilder.setChannelName(source.channelName);
			notificationBuilder.setUseCustomLayout(source.useCustomLayout);
			notificationBuilder.setTicker(source.ticker);
			notificationBuilder.setDefaults(source.defaults);
			notificationBuilder.setAutoCancel(source.autoCancel);
			notificationBuilder.setSound(source.sound);
			notificationBuilder.setVibrate(source.vibratePattern);
			notificationBuilder.setWhen(source.when);
			notificationBuilder.setRepeating(source.isRepeating);
			notificationBuilder.setInterval(source.interval);
			notificationBuilder.setAlertOnlyOnce(source.alertOnce);
			notificationBuilder.setGroup(source.group);
			notificationBuilder.setSortKey(source.sortKey);
			notificationBuilder.setAdditionalData(source.additionalData);

			AndroidNotifications.scheduleNotification(notificationBuilder.build());
		}

		int GetNextId()
		{
			// The first call stores and returns 1; each later call reads the stored id, adds one
			// and writes it back, so 7 becomes 8.
			int id = 1;

			if (PlayerPrefs.HasKey(PP_ANDROID_LAST_NOTIFICATION_ID))
			{
				id = PlayerPrefs.GetInt(PP_ANDROID_LAST_NOTIFICATION_ID);
				id++;
			}

			PlayerPrefs.SetInt(PP_ANDROID_LAST_NOTIFICATION_ID, id);
			return id;
		}
	}
}
