/*
 * Local notification service: register, cancel all, and schedule one with a time, title, body and
 * source.
 */
namespace Notifications
{
  public interface INotificationSystem {
    void RegisterForNotifications ();
    void CancelAllLocalNotifications ();
    void ScheduleLocalNotification ( long scheduleTime, string title, string body, NotificationsSource source);
  }
}
