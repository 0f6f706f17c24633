// Stand-in for Unity's UnityEngine.MonoBehaviour: the base of game scripts. Unity messages (Awake, OnEnable,
// Start, Update, LateUpdate, OnDisable, OnDestroy...) are found by name by the stand-in (StandIn/Messages.cs);
// coroutines and Invoke run on the stand-in's frames (StandIn/Scheduler.cs).
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return StandIn.Scheduler.Start(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            IEnumerator routine = StandIn.Messages.CallByName(this, methodName, value) as IEnumerator;
            if (routine == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return StandIn.Scheduler.Start(this, routine, methodName);
        }

        public void StopCoroutine(IEnumerator routine) { StandIn.Scheduler.Stop(this, routine); }
        public void StopCoroutine(Coroutine routine) { StandIn.Scheduler.Stop(this, routine); }
        public void StopCoroutine(string methodName) { StandIn.Scheduler.Stop(this, methodName); }
        public void StopAllCoroutines() { StandIn.Scheduler.StopAll(this); }

        public void Invoke(string methodName, float time) { StandIn.Scheduler.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { StandIn.Scheduler.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { StandIn.Scheduler.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { StandIn.Scheduler.CancelInvoke(this, methodName); }
        public bool IsInvoking() { return StandIn.Scheduler.IsInvoking(this, null); }
        public bool IsInvoking(string methodName) { return StandIn.Scheduler.IsInvoking(this, methodName); }

        public static void print(object message) { Debug.Log(message); }
    }
}
