/*
 * Schedules a reminder for each active daily task whose complexity is listed, at the point where a
 * set share of the task's duration remains. It needs the daily task event to be found, started and
 * inited, and it skips tasks that have not started or whose event has ended.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Notifications
{
    public class NotiifcationsDailyTaskItem : NotificationsItem
    {
        [SerializeField]
        protected string dailyTaskEventItem;
        [SerializeField]
        protected float durationPercent;
        [SerializeField]
        protected List<int> complexities = new List<int>();

        public override void Notify()
        {
            // The direct cast throws if the key resolves to an event of another type.
            var dailyTask = (DailyTasks.DailyTaskEventItem)MonoSingleton<GameController>.Instance.EventController.GetByKey(dailyTaskEventItem);

            if(!dailyTask || !dailyTask.Started || !dailyTask.Inited)
                return;

            for(int i = 0; i < dailyTask.RuntimeActiveTasks.Count; i++)
            {
                var taskSub = dailyTask.RuntimeActiveTasks[i];

                if(complexities.Contains(taskSub.Complexity) && taskSub.IsStarted() && !taskSub.IsEventEnd())
                {
                    // Fires when durationPercent of the task's span remains; for example, start 0,
                    // end 1000 and 0.25 give 1000 - 250 = 750.
                    var notifyTime = taskSub.EndDate - (int)((taskSub.EndDate - taskSub.StartDate) * durationPercent);
                    MonoSingleton<GameController>.Instance.Notifications.ScheduleLocalNotification(notifyTime, title.GetLocalized(), body.GetLocalized(), source);
                }
            }
        }
    }
}
