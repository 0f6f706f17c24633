/*
 * Schedules or extends another in-game event, named by eventID, when this part ends and its
 * optional condition holds. If that event already exists, its EndDate is pushed back by duration;
 * otherwise a new event record is built and handed to the event controller. Times are computed in
 * whole Unix seconds and sent in milliseconds.
 */
using System;
using UnityEngine;
using Assets.Scripts.Cutscene;

namespace EventStarter
{
    public class RunnerOnEndPart : InGameEvents.EventPart
    {
        public string eventID;
        public int duration;
        public int priority;
        public bool fromEnd;
        public ConditionNode condition;
        private readonly DateTime UnixStartDate = new DateTime(1970, 1, 1, 0, 0, 0, 0);

        public override void OnInit()
        {
        }

        public bool CanRun()
        {
            if (condition != null)
            {
                condition.Update();
                return condition.GetState();
            }
            return true;
        }

        public override void EndEvent()
        {
            if (CanRun())
            {
                RunEvent();
            }
            base.EndEvent();
        }

        public void RunEvent()
        {
            InGameEvents.EventItem runnedEvent = MonoSingleton<GameController>.Instance.EventController.GetByKey(eventID);
            if(runnedEvent != null)
            {
                // An existing event is only extended, and start, priority and fromEnd play no part
                // in that case.
                runnedEvent.EndDate += duration;
                return;
            }

            Network.InGameEvents.EventData newEvent = new Network.InGameEvents.EventData();
            newEvent.id = eventID;
            newEvent.start = GetCurrentTime() * 1000L;

            if(fromEnd)
            {
                // With fromEnd the new event ends duration seconds after this event's end. For
                // example, EndDate 1000, duration 600 and now 1500 give an end of 1600000 ms; if
                // now were 1700, nothing is added.
                if ((EventItem.EndDate + duration) < GetCurrentTime())
					return;

                newEvent.end = (EventItem.EndDate + duration) * 1000L;
            }
            else
            {
                newEvent.end = (GetCurrentTime() + duration) * 1000L;
            }


            newEvent.priority = priority;

            MonoSingleton<GameController>.Instance.EventController.AddEvents(new InGameEvents.Network.IServerEventData[] { newEvent });
        }

        protected int GetCurrentTime()
        {
            return (int)(DateTime.UtcNow - UnixStartDate).TotalSeconds;
        }
    }
}
