/*
 * Schedules launchEvent to run at the end of the frame whenever this event part starts or updates,
 * with no condition or cooldown check, unlike RunnerPart.
 */
namespace EventStarter
{
    using UnityEngine;
    using UnityEngine.Events;

    [System.Serializable]
    public class RunnerPartWithoutCooldown : InGameEvents.EventPart
    {
        public UnityEvent launchEvent;

        public override void OnInit()
        {
        }

        public override void StartEvent()
        {
            base.StartEvent();
            LaunchTriggeredEvent();
        }

        public override void UpdateEvent()
        {
            base.UpdateEvent();
            // Runs on every update, so listeners fire once per UpdateEvent call.
            LaunchTriggeredEvent();
        }

        public void LaunchTriggeredEvent()
        {
            InvokeHelper.Invoke(
                () =>
                {
                    launchEvent.Invoke();
                },
                new WaitForEndOfFrame());
        }
    }
}
