// Stand-in for the Area730 Android local notifications plugin (namespace Area730.Notifications):
// NotificationBuilder, Notification and AndroidNotifications. Scheduled notifications are kept in a
// list that tests can read (AndroidNotifications.Scheduled); nothing is shown.
using System.Collections.Generic;

namespace Area730.Notifications
{
    public class Notification
    {
        public int Id { get; internal set; }
        public string Title { get; internal set; }
        public string Body { get; internal set; }
        public long DelayMs { get; internal set; }
        public string SmallIcon { get; internal set; }
        public string LargeIcon { get; internal set; }
        public string TitleColor { get; internal set; }
        public string BodyColor { get; internal set; }
        public string Background { get; internal set; }
        public string ChannelId { get; internal set; }
        public string ChannelName { get; internal set; }
        public bool UseCustomLayout { get; internal set; }
        public string Ticker { get; internal set; }
        public int Defaults { get; internal set; }
        public bool AutoCancel { get; internal set; }
        public string Sound { get; internal set; }
        public long[] VibratePattern { get; internal set; }
        public long When { get; internal set; }
        public bool Repeating { get; internal set; }
        public long IntervalMs { get; internal set; }
        public bool AlertOnlyOnce { get; internal set; }
        public string Group { get; internal set; }
        public string SortKey { get; internal set; }
        public string AdditionalData { get; internal set; }

        internal Notification Copy()
        {
            return (Notification)MemberwiseClone();
        }
    }

    public class NotificationBuilder
    {
        readonly Notification notification;

        public NotificationBuilder(int id, string title, string body)
        {
            notification = new Notification { Id = id, Title = title, Body = body };
        }

        public NotificationBuilder setDelay(long delayMs)
        {
            notification.DelayMs = delayMs;
            return this;
        }

        public NotificationBuilder setSmallIcon(string iconName)
        {
            notification.SmallIcon = iconName;
            return this;
        }

        public NotificationBuilder setLargeIcon(string iconName)
        {
            notification.LargeIcon = iconName;
            return this;
        }

        public NotificationBuilder setTitleColor(string color) { notification.TitleColor = color; return this; }
        public NotificationBuilder setBodyColor(string color) { notification.BodyColor = color; return this; }
        public NotificationBuilder setBackground(string background) { notification.Background = background; return this; }
        public NotificationBuilder setChannelId(string channelId) { notification.ChannelId = channelId; return this; }
        public NotificationBuilder setChannelName(string channelName) { notification.ChannelName = channelName; return this; }
        public NotificationBuilder setUseCustomLayout(bool useCustomLayout) { notification.UseCustomLayout = useCustomLayout; return this; }
        public NotificationBuilder setTicker(string ticker) { notification.Ticker = ticker; return this; }
        public NotificationBuilder setDefaults(int defaults) { notification.Defaults = defaults; return this; }
        public NotificationBuilder setAutoCancel(bool autoCancel) { notification.AutoCancel = autoCancel; return this; }
        public NotificationBuilder setSound(string sound) { notification.Sound = sound; return this; }
        public NotificationBuilder setVibrate(long[] pattern) { notification.VibratePattern = pattern; return this; }
        public NotificationBuilder setWhen(long when) { notification.When = when; return this; }
        public NotificationBuilder setRepeating(bool repeating) { notification.Repeating = repeating; return this; }
        public NotificationBuilder setInterval(long intervalMs) { notification.IntervalMs = intervalMs; return this; }
        public NotificationBuilder setAlertOnlyOnce(bool alertOnce) { notification.AlertOnlyOnce = alertOnce; return this; }
        public NotificationBuilder setGroup(string group) { notification.Group = group; return this; }
        public NotificationBuilder setSortKey(string sortKey) { notification.SortKey = sortKey; return this; }
        public NotificationBuilder setAdditionalData(string data) { notification.AdditionalData = data; return this; }

        public Notification build()
        {
            return notification.Copy();
        }
    }

    public static class AndroidNotifications
    {
        static readonly List<Notification> scheduled = new List<Notification>();

        static AndroidNotifications()
        {
            UnityEngine.StandIn.Host.Resetting += scheduled.Clear;
        }

        // The notifications scheduled and not cancelled, in order (stand-in only, for tests).
        public static IReadOnlyList<Notification> Scheduled => scheduled;

        /// <summary>
        /// Only records the notification, replacing any earlier entry with the same Id; unlike the
        /// plugin, which hands it to Android to show after its delay, nothing is ever displayed
        /// here.
        /// </summary>
        public static void scheduleNotification(Notification notification)
        {
            if (notification == null) return;
            scheduled.RemoveAll(n => n.Id == notification.Id);
            scheduled.Add(notification);
        }

        /// <summary>
        /// Only empties the list here, where the plugin cancels the notifications pending with
        /// Android.
        /// </summary>
        public static void cancelAll()
        {
            scheduled.Clear();
        }
    }
}
