/*
 * Base for businesses that become ready a per-level number of time units after StartTime. Init
 * copies the serialized durations into Time. Building sets StartTime, and subclasses reset it
 * after each use.
 */
using UnityEngine;

namespace Business
{
    public abstract class TimedBusinessItem : BusinessItem
    {
        [SerializeField]
        protected int[] time;

        public int StartTime { get; set; }
        public int[] Time { get; set; }
        public bool Full { get;  set; }

        public override void Init()
        {
            base.Init();
            // Time is a new array, so writes to it at runtime leave the serialized time values
            // untouched.
            Time = new int[time.Length];
            for (int i = 0; i < time.Length; i++)
            {
                Time[i] = time[i];
            }
        }

        public override bool Ready()
        {
            if (CurrentState != State.Built)
                return false;

            // For example, StartTime 1000 and Time[level] 300 give ready from time 1300 onward, in
            // the units of DateTimeUtils.GetCurrentTime.
            if (DateTimeUtils.GetCurrentTime() - StartTime >= GetTime())
            {
                return true;
            }

            return false;
        }

        public virtual int GetTime()
        {
            return Time[CurrentLevel];
        }

        public int GetLeftTime()
        {
            // Negative once ready: with the same example, this gives -50 at time 1350.
            return  StartTime + GetTime() - DateTimeUtils.GetCurrentTime(); 
        }

        public override void OnBuildAction()
        {
            base.OnBuildAction();
            StartTime = DateTimeUtils.GetCurrentTime();
        }
    }
}
