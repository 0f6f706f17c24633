/*
 * Schedules reminders before parts of a tournament end. It looks up the event named by eventItem
 * and stops unless that event is a TournamentEventItem. For each configured entry it schedules a
 * notification timeToEnd before that part's end time, skipping entries whose time has already
 * passed.
 */
using Facebook.Unity;
using System;
using InGameEvents;
using UnityEngine;

namespace Notifications
{
    public class NotificationsTournamentsEndItem : NotificationsItem
    {
        public string eventItem;
        public TournamentTimeToEnd[] timesToEnd;

        public override void Notify()
        {
            EventItem eventItem = null;
            MonoSingleton<GameController>.Instance.EventController.TryGetByKey(this.eventItem, out eventItem);

            // A failed lookup leaves eventItem null, which fails this check.
            if(eventItem)
            {
                TournamentEventItem tournamentEventItem = eventItem as TournamentEventItem;

                if(!tournamentEventItem)
                    return;

                for(var i = 0; i < timesToEnd.Length; i++)
                {
                    var timeToEnd = timesToEnd[i];
                    var part = tournamentEventItem.GetTournamentPartByType(timeToEnd.type);
                    
                    // For example, a part ending at 10000 with timeToEnd 3600 gives a reminder at
                    // 6400.
                    var endTime = part.EndTime - timeToEnd.timeToEnd;
                    var currentTime = DateTimeUtils.GetCurrentTime();

                    // Reminder times at or before the current time are not scheduled.
                    if(currentTime < endTime)
                        MonoSingleton<GameController>.Instance.Notifications.ScheduleLocalNotification(endTime, title.GetLocalized(), timeToEnd.body.GetLocalized(), source);
                }
            }
        }

        [System.Serializable()]
        public struct TournamentTimeToEnd
        {
            public TournamentEventItem.TournamentType type;
            public int timeToEnd;
            public NotificationsLocalizationPair body;
        }
    }
}
