/*
 * Schedules and cancels Android local notifications through AndroidNotifications. Each scheduled
 * notification gets a fresh integer id that is stored in PlayerPrefs, so ids keep increasing
 * across runs.
 */
using UnityEngine;
using Area730.Notifications;

public class AndroidNotificationSystem : INotificationSystem
{
    private const string PP_ANDROID_LAST_NOTIFICATION_ID = "AndroidLastNotificationId";

    public void CancelAllLocalNotifications()
    {
        AndroidNotifications.cancelAll();
    }

    public void RegisterForNotifications()
    {
    }

    public void ScheduleLocalNotification(LocalNotification localNotification)
    {
        NotificationBuilder builder = new NotificationBuilder(GetNextId(), localNotification.notificationTitle, localNotification.notificationText);
        // The difference is multiplied by 1000L, so the product is a long and cannot overflow int;
        // for example, 60 becomes 60000. A time already passed gives a negative delay.
        int delay = localNotification.scheduledTime - DateTimeUtils.GetCurrentTime();
        builder.setDelay(delay * 1000L);
        builder.setSmallIcon("ic_stat_smartphone");
        builder.setLargeIcon("ic_stat_sms");
        Notification notif = builder.build();
        AndroidNotifications.scheduleNotification(notif);
    }

   /// <summary>
   /// Returns 1 when no id is stored, and otherwise the stored id plus one. The result is written
   /// back, so calls yield 1, 2, 3 and so on.
   /// </summary>
   private int GetNextId()
   {
        int id = 1;
        if(PlayerPrefs.HasKey(PP_ANDROID_LAST_NOTIFICATION_ID))
        {
            id = PlayerPrefs.GetInt(PP_ANDROID_LAST_NOTIFICATION_ID);
            id += 1;
        }
        PlayerPrefs.SetInt(PP_ANDROID_LAST_NOTIFICATION_ID, id);
        return id;
    }
}
