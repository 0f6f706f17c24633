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
        protected void InvokePersistent(params object[] args)
        {
            foreach (PersistentCall call in m_PersistentCalls.m_Calls) call.Invoke(args);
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
    // for its component of the class that m_TargetAssemblyTypeName names), without parameters or with the one
    // argument its m_Arguments give, by m_Mode as PersistentListenerMode: 0 the event's own one argument (a toggle's
    // value), 2 an object (a GameObject argument stands likewise for its component that the type name names), 3 an
    // int, 5 a string.
    [Serializable]
    internal class PersistentCall
    {
        [SerializeField] private Object m_Target;
        [SerializeField] private string m_TargetAssemblyTypeName = "";
        [SerializeField] private string m_MethodName = "";
        [SerializeField] private int m_Mode = 1;
        [SerializeField] private ArgumentCache m_Arguments = new ArgumentCache();

        internal void Invoke(object[] args)
        {
            Object target = Resolve(m_Target, m_TargetAssemblyTypeName);
            if (target == null) return;
            object argument = m_Mode == 0 && args.Length == 1 ? args[0] : m_Mode == 2 ? Resolve(m_Arguments.m_ObjectArgument, m_Arguments.m_ObjectArgumentAssemblyTypeName)
                : m_Mode == 3 ? m_Arguments.m_IntArgument : m_Mode == 5 ? m_Arguments.m_StringArgument : null;
            MethodInfo method = target.GetType().GetMethod(m_MethodName, argument == null ? Type.EmptyTypes : new[] { argument.GetType() });
            if (method == null)
            {
                Debug.LogWarning("Invalid method " + m_MethodName + " of " + target.GetType().Name + " in a persistent listener");
                return;
            }
            method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, argument == null ? null : new[] { argument }, null);
        }

        static Object Resolve(Object given, string typeName)
        {
            GameObject go = given as GameObject;
            if (go == null) return given;
            Type type = StandIn.TypeFinder.Find(typeName, typeof(Component));
            return type == null ? null : go.GetComponent(type);
        }
    }

    [Serializable]
    internal class ArgumentCache
    {
        [SerializeField] internal Object m_ObjectArgument;
        [SerializeField] internal string m_ObjectArgumentAssemblyTypeName = "";
        [SerializeField] internal int m_IntArgument;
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
            InvokePersistent(arg0);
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
