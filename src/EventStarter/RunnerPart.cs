/*
 * Fires a UnityEvent from an EventStarter item at most once per launchEventDuration seconds,
 * checking on start and on every update. The last launch time is kept in the EventStarter's
 * launchTime, so the spacing carries over through its save data. The condition, if one is set,
 * must also hold.
 */
using UnityEngine;
using UnityEngine.Events;
using Assets.Scripts.Cutscene;

namespace EventStarter
{
    [System.Serializable]
    public class RunnerPart : InGameEvents.EventPart
    {
        public int launchEventDuration;
        public ConditionNode condition;

        public UnityEvent launchEvent;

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

        public override void StartEvent()
        {
            base.StartEvent();
            LaunchTriggeredEvent();
        }

        public override void UpdateEvent()
        {
            base.UpdateEvent();
            LaunchTriggeredEvent();
        }

        public void LaunchTriggeredEvent()
        {
            int launchTime = ((EventStarter)this.EventItem).launchTime;

            // For example, with launchTime 1000 and duration 3600 nothing fires until the clock
            // reaches 4600. EventItem must be an EventStarter, or the cast throws.
            if (!CanRun() || DateTimeUtils.GetCurrentTime() < launchTime + launchEventDuration)
                return;

            launchTime = DateTimeUtils.GetCurrentTime();
            ((EventStarter)this.EventItem).launchTime = launchTime;

            InvokeHelper.Invoke(
                () =>
                {
                    launchEvent.Invoke();
                },
                new WaitForEndOfFrame());

            Debug.Log($"Launch Conditional Chest Event started in: {launchTime} ");
        }
    }
}
