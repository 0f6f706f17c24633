/*
 * Schedules one notification for each configured MissingTime entry, placed that entry's time after
 * the current time. Each uses the shared title and the entry's own body.
 */
using Facebook.Unity;
using DG.Tweening;
using UnityEngine;

namespace Notifications
{
    public class NotificationsMissingForTimeItem : NotificationsItem
    {
        public MissingTime[] missingTimes = new MissingTime[0];

        public override void Notify()
        {
            for(var i = 0; i < missingTimes.Length; i++)
            {
                var missingTime = missingTimes[i];
                
                // Overwrites the inherited scheduleTime field on each pass, so only the last
                // entry's time remains after the loop.
                scheduleTime = DateTimeUtils.GetCurrentTime() + missingTime.time;

                MonoSingleton<GameController>.Instance.Notifications.ScheduleLocalNotification(scheduleTime, title.GetLocalized(), missingTime.body.GetLocalized(), source);
            }
        }

        [System.Serializable()]
        public struct MissingTime
        {
            /// <summary>
            /// Offset added to DateTimeUtils.GetCurrentTime() to get the scheduled time.
            /// </summary>
            public int time;
            public NotificationsLocalizationPair body;
        }
    }
}
