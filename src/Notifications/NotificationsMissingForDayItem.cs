/*
 * Schedules one notification for each entry in the game settings' rewardDays, that many days after
 * the current time, with a body key formatted with the day count.
 */
using Facebook.Unity;
using UnityEngine;

namespace Notifications
{
    public class NotificationsMissingForDayItem : NotificationsItem
    {
        public override void Notify()
        {
            int[] days = ResourceManager.GetGameSettings().rewardDays;

            foreach (var item in days)
            {
                // Converts days to seconds; for example, 3 days gives 259200.
                var lTime = item * 24 * 60 * 60;

                var title = this.title.GetLocalized();

                // body is a struct copy, so formatting its Key leaves this.body's original key
                // intact for the next day in the loop.
                var body = this.body;
                body.Key = string.Format(this.body.Key, item);

                scheduleTime = DateTimeUtils.GetCurrentTime() + lTime;

                MonoSingleton<GameController>.Instance.Notifications.ScheduleLocalNotification(scheduleTime, title, body.GetLocalized(), source);
            }
        }
    }
}
