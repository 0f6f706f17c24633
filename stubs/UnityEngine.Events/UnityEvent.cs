// Stand-in for Unity's UnityEngine.Events.UnityEventBase / UnityEvent / UnityEvent<T0> / UnityEvent<T0,T1>:
// runtime listeners kept in order and really called by Invoke, after the persistent (inspector) listeners that
// a prefab's data gives (m_PersistentCalls; PersistentCall below).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> m_Listeners = new List<Delegate>();

        [SerializeField] private PersistentCallGroup m_PersistentCalls = new PersistentCallGroup();

        protected void AddDelegate(Delegate d)
        {
            if (d != null) m_Listeners.Add(d);
        }

        protected void RemoveDelegate(Delegate d)
        {
            if (d == null) return;
            // Removes every registration of this handler, as Unity does.
            m_Listeners.RemoveAll(x => x.Equals(d));
        }

        // A copy, so a listener that adds or removes listeners does not disturb the running call.
        protected List<Delegate> Snapshot()
        {
            return new List<Delegate>(m_Listeners);
        }

        // The persistent listeners are called before the runtime ones, as in Unity.
        protected void InvokePersistent()
        {
            foreach (PersistentCall call in m_PersistentCalls.m_Calls) call.Invoke();
        }

        public void RemoveAllListeners()
        {
            m_Listeners.Clear();
        }

        public int GetPersistentEventCount()
        {
            return m_PersistentCalls.m_Calls.Count;
        }

        public override string ToString()
        {
            return base.ToString() + " " + GetType().FullName;
        }
    }

    [Serializable]
    internal class PersistentCallGroup
    {
        [SerializeField] internal List<PersistentCall> m_Calls = new List<PersistentCall>();
    }

    // A listener set in the inspector: a public method of its target, a component (a GameObject target stands
    // for its component of the class that m_TargetAssemblyTypeName names), without parameters or, in m_Mode 5
    // (PersistentListenerMode.String), with the string its m_Arguments give.
    [Serializable]
    internal class PersistentCall
    {
        [SerializeField] private Object m_Target;
        [SerializeField] private string m_TargetAssemblyTypeName = "";
        [SerializeField] private string m_MethodName = "";
        [SerializeField] private int m_Mode = 1;
        [SerializeField] private ArgumentCache m_Arguments = new ArgumentCache();

        internal void Invoke()
        {
            Object target = m_Target;
            GameObject go = target as GameObject;
            if (go != null)
            {
                Type type = StandIn.TypeFinder.Find(m_TargetAssemblyTypeName, typeof(Component));
                target = type == null ? null : go.GetComponent(type);
            }
            if (target == null) return;
            bool withString = m_Mode == 5;
            MethodInfo method = target.GetType().GetMethod(m_MethodName, withString ? new[] { typeof(string) } : Type.EmptyTypes);
            if (method == null)
            {
                Debug.LogWarning("Invalid method " + m_MethodName + " of " + target.GetType().Name + " in a persistent listener");
                return;
            }
            if (withString) ((UnityAction<string>)Delegate.CreateDelegate(typeof(UnityAction<string>), target, method))(m_Arguments.m_StringArgument);
            else ((UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, method))();
        }
    }

    [Serializable]
    internal class ArgumentCache
    {
        [SerializeField] internal string m_StringArgument = "";
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public UnityEvent() { }

        public void AddListener(UnityAction call) { AddDelegate(call); }

        public void RemoveListener(UnityAction call) { RemoveDelegate(call); }

        public void Invoke()
        {
            InvokePersistent();
            foreach (var d in Snapshot()) ((UnityAction)d)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public UnityEvent() { }

        public void AddListener(UnityAction<T0> call) { AddDelegate(call); }

        public void RemoveListener(UnityAction<T0> call) { RemoveDelegate(call); }

        public void Invoke(T0 arg0)
        {
            InvokePersistent();
            foreach (var d in Snapshot()) ((UnityAction<T0>)d)(arg0);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public UnityEvent() { }

        public void AddListener(UnityAction<T0, T1> call) { AddDelegate(call); }

        public void RemoveListener(UnityAction<T0, T1> call) { RemoveDelegate(call); }

        public void Invoke(T0 arg0, T1 arg1)
        {
            InvokePersistent();
            foreach (var d in Snapshot()) ((UnityAction<T0, T1>)d)(arg0, arg1);
        }
    }
}
