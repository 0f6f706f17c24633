/*
 * Owns the platform notification system and the notification settings asset, and turns each
 * enabled settings item into scheduled local notifications. The constructor does nothing when
 * GameController.PushEnabled is false. Otherwise it creates the Android system, registers it,
 * clears pending local notifications and loads the settings from an asset bundle.
 * ScheduleAllLocalNotifications asks each enabled item to Notify, and the items call back into
 * ScheduleLocalNotification, which drops any time outside the allowed daily window.
 */
using System;
using UnityEngine;

namespace Notifications
{
    public class NotificationsController
    {
        private NotificationsSettings settings;

        private const string ASSET_PATH = "Notifications";
        private const string ASSET_NAME = "NotificationsSettings";

        private INotificationSystem _notificationSystem;

        public NotificationsController()
        {
            // With push disabled both fields stay null, so the public methods below return without
            // doing anything.
            if (!GameController.PushEnabled)
            {
                return;
            }

            _notificationSystem = GetNotificationSystem();

            if (_notificationSystem != null)
            {
                _notificationSystem.RegisterForNotifications();
                // Clearing here removes pending local notifications before the items schedule new
                // ones.
                _notificationSystem.CancelAllLocalNotifications();
            }

            // Settings load even when the notification system failed to build, so items can still
            // run Notify; their calls then stop at the null check in ScheduleLocalNotification.
            settings = MonoSingleton<AssetBundlesLoader>.Instance.GetSettingsAsset<NotificationsSettings>("settings", ASSET_PATH, ASSET_NAME, "asset");
        }

        public void ScheduleAllLocalNotifications()
        {
            if(!GameController.PushEnabled || settings == null)
                return;

            // Disabled items are skipped; each enabled item works out its own times and calls
            // ScheduleLocalNotification for each one.
            for(var i = 0; i < settings.Count; i++)
            {
                var item = settings.items[i];

                if(!item.isEnabled)
                    continue;

                item.Notify();
            }
        }

        public void ScheduleLocalNotification(long scheduleTime, string title, string body, NotificationsSource source)
        {
            // An empty title or body drops the notification rather than sending it blank.
            if(_notificationSystem == null || string.IsNullOrEmpty(title) || string.IsNullOrEmpty(body))
                return;

            // The DateTime is needed only for its year, month and day.
            var currentTime = DateTimeUtils.UnixTimeToDateTime((int)scheduleTime);
            // Both bounds are built from the date of scheduleTime, at the configured whole
            // hours.
            var disableToTime = DateTimeUtils.DateTimeToUnixTime(new DateTime(currentTime.Year, currentTime.Month, currentTime.Day, settings.disableFrom, 0, 0));
            var disableFromTime = DateTimeUtils.DateTimeToUnixTime(new DateTime(currentTime.Year, currentTime.Month, currentTime.Day, settings.disableTo, 0, 0));

            // Sends only when scheduleTime falls strictly between the hour in disableTo and the
            // hour in disableFrom of its day, e.g. 9 and 22 allow 09:00 to 22:00.
            if(scheduleTime > disableFromTime && scheduleTime < disableToTime)
                _notificationSystem.ScheduleLocalNotification(scheduleTime, title, body, source);
        }

        public void CancelAllLocalNotifications()
        {
            if(_notificationSystem != null)
                _notificationSystem.CancelAllLocalNotifications();
        }

        private INotificationSystem GetNotificationSystem()
        {
            try
            {
               // Any exception from construction is logged and yields null, which the other
               // methods treat as notifications being unavailable.
               return new AndroidNotificationSystem();
            }
            catch (Exception exception)
            {
               Debug.LogException(exception);
                return null;
            }
        }
    }
}
