// Stand-in engine: Unity's messages (Awake, Start, Update, OnDestroy...), found by name on a script as Unity
// does: any visibility, the most-derived declaration first, cached per type. Only scripts (MonoBehaviour,
// ScriptableObject subclasses) receive them. An exception in a message is logged and the frame goes on.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.StandIn
{
    /// <summary>
    /// Finds a script's message method by reflection and calls it. Find walks from the script's
    /// type up through its base classes, stops at the engine base types, and caches the result per
    /// type and message, including a null for a missing method. Call ignores objects that are not
    /// scripts and passes the argument only to a one-parameter method. Invoke logs the inner
    /// exception of a failed call and returns null. FindByName takes the first parameterless method
    /// found when no value is given, and otherwise the first method with no parameters or one.
    /// </summary>
    internal static class Messages
    {
        internal const string Awake = "Awake";
        internal const string OnEnable = "OnEnable";
        internal const string Start = "Start";
        internal const string Update = "Update";
        internal const string LateUpdate = "LateUpdate";
        internal const string FixedUpdate = "FixedUpdate";
        internal const string OnDisable = "OnDisable";
        internal const string OnDestroy = "OnDestroy";
        internal const string OnApplicationPause = "OnApplicationPause";
        internal const string OnApplicationFocus = "OnApplicationFocus";
        internal const string OnApplicationQuit = "OnApplicationQuit";

        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Cache = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        static bool IsScript(object target)
        {
            return target is MonoBehaviour || target is ScriptableObject;
        }

        static bool IsEngineType(Type t)
        {
            return t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
                || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject);
        }

        // The method for a message: no parameters, or one bool for OnApplicationPause/OnApplicationFocus.
        internal static MethodInfo Find(Type type, string message)
        {
            Dictionary<string, MethodInfo> perType;
            if (!s_Cache.TryGetValue(type, out perType)) s_Cache[type] = perType = new Dictionary<string, MethodInfo>();
            MethodInfo found;
            if (perType.TryGetValue(message, out found)) return found;
            bool boolArg = message == OnApplicationPause || message == OnApplicationFocus;
            for (Type t = type; t != null && !IsEngineType(t) && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name != message || m.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0 || (boolArg && ps.Length == 1 && ps[0].ParameterType == typeof(bool))) { found = m; break; }
                }
            perType[message] = found;
            return found;
        }

        internal static bool Has(object target, string message)
        {
            return Find(target.GetType(), message) != null;
        }

        internal static object Call(object target, string message)
        {
            return Call(target, message, null);
        }

        internal static object Call(object target, string message, object arg)
        {
            if (!IsScript(target)) return null;
            MethodInfo m = Find(target.GetType(), message);
            if (m == null) return null;
            return Invoke(target, m, m.GetParameters().Length == 1 ? new[] { arg } : null);
        }

        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        // SendMessage / Invoke / StartCoroutine(string): a method of that name with no parameter or one.
        static MethodInfo FindByName(Type type, string name, bool withValue)
        {
            MethodInfo oneArg = null;
            for (Type t = type; t != null && !IsEngineType(t); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == 0 && !withValue) return m;
                    if (n == 1 && oneArg == null) oneArg = m;
                    if (n == 0 && oneArg == null) oneArg = m;
                }
            return oneArg;
        }

        internal static bool SendByName(MonoBehaviour target, string name, object value)
        {
            MethodInfo m = FindByName(target.GetType(), name, value != null);
            if (m == null) return false;
            Invoke(target, m, m.GetParameters().Length == 1 ? new[] { value } : null);
            return true;
        }

        internal static object CallByName(MonoBehaviour target, string name, object value)
        {
            MethodInfo m = FindByName(target.GetType(), name, value != null);
            if (m == null) return null;
            return Invoke(target, m, m.GetParameters().Length == 1 ? new[] { value } : null);
        }
    }
}
