// Stand-in for the Soomla Traceback SDK's managed side: CodeGeneratedSingleton (namespace
// Soomla.Traceback.Singletons), NativeTracebackIntegration and TracebackUtils (namespace
// Soomla.Traceback). Integrations are found the way the SDK finds them, by looking through the loaded
// types for subclasses of NativeTracebackIntegration, and their descriptions are kept. The native
// side (Java / Objective-C) does not exist here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Soomla.Traceback.Singletons
{
    public abstract class CodeGeneratedSingleton : MonoBehaviour
    {
        static readonly Dictionary<Type, CodeGeneratedSingleton> instances = new Dictionary<Type, CodeGeneratedSingleton>();

        protected virtual bool DontDestroySingleton => false;

        protected virtual void InitAfterRegisteringAsSingleInstance() { }

        // The one instance of T, made (on its own GameObject) the first time it is asked for.
        public static T GetSynchronousCodeGeneratedInstance<T>() where T : CodeGeneratedSingleton
        {
            CodeGeneratedSingleton existing;
            if (instances.TryGetValue(typeof(T), out existing) && existing != null) return (T)existing;
            GameObject go = new GameObject(typeof(T).Name);
            T instance = go.AddComponent<T>();
            instances[typeof(T)] = instance;
            if (instance.DontDestroySingleton) DontDestroyOnLoad(go);
            instance.InitAfterRegisteringAsSingleInstance();
            return instance;
        }
    }
}

namespace Soomla.Traceback
{
    public abstract class NativeTracebackIntegration
    {
        public abstract string GetIntegrationName();
        public abstract string GetIntegrationDisplayName();
        public abstract string GetIntegrationVersion();
        public abstract string[] GetDependencies();
        public abstract string GetiOSClassName();
        public abstract string GetAndroidClassName();

        static List<NativeTracebackIntegration> found;

        // Every integration in the loaded assemblies, each through its own singleton.
        public static IList<NativeTracebackIntegration> All
        {
            get
            {
                if (found == null) found = Find();
                return found;
            }
        }

        static List<NativeTracebackIntegration> Find()
        {
            List<NativeTracebackIntegration> list = new List<NativeTracebackIntegration>();
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = assembly.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (Type type in types)
                {
                    if (type.IsAbstract || !typeof(NativeTracebackIntegration).IsAssignableFrom(type)) continue;
                    NativeTracebackIntegration integration = InstanceOf(type);
                    if (integration != null) list.Add(integration);
                }
            }
            return list.OrderBy(i => i.GetIntegrationName(), StringComparer.Ordinal).ToList();
        }

        static NativeTracebackIntegration InstanceOf(Type type)
        {
            const BindingFlags statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            PropertyInfo instanceProperty = type.GetProperty("Instance", statics);
            if (instanceProperty != null && typeof(NativeTracebackIntegration).IsAssignableFrom(instanceProperty.PropertyType))
                return (NativeTracebackIntegration)instanceProperty.GetValue(null);
            ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? (NativeTracebackIntegration)ctor.Invoke(null) : null;
        }

        // "Name (DisplayName) version" with the dependency files, as the SDK lists its integrations.
        public string Description
        {
            get
            {
                string[] dependencies = GetDependencies() ?? new string[0];
                return GetIntegrationDisplayName() + " (" + GetIntegrationName() + ") " + GetIntegrationVersion()
                    + (dependencies.Length > 0 ? ": " + string.Join(", ", dependencies) : "");
            }
        }
    }

    public static class TracebackUtils
    {
        public static void LogDebug(string tag, string message)
        {
            Debug.Log(tag + " " + message);
        }
    }
}
