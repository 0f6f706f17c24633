// Stand-in engine: finds a class of the game (or of a stand-in) by its name, as data files name component
// and ScriptableObject classes. A full name wins; else the simple name, preferring the global namespace.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.StandIn
{
    internal static class TypeFinder
    {
        static Dictionary<string, List<Type>> s_ByName;

        static void Build()
        {
            s_ByName = new Dictionary<string, List<Type>>();
            Type[] types;
            try
            {
                types = typeof(Object).Assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = Array.FindAll(e.Types, t => t != null);
            }
            foreach (Type t in types)
            {
                if (t.IsGenericTypeDefinition) continue;
                foreach (string key in new[] { t.FullName, t.Name })
                {
                    if (key == null) continue;
                    List<Type> list;
                    if (!s_ByName.TryGetValue(key, out list)) s_ByName[key] = list = new List<Type>();
                    if (!list.Contains(t)) list.Add(t);
                }
            }
        }

        internal static Type Find(string name, Type baseType)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (s_ByName == null) Build();
            List<Type> list;
            if (!s_ByName.TryGetValue(name.Trim(), out list)) return null;
            Type best = null;
            foreach (Type t in list)
            {
                if (!baseType.IsAssignableFrom(t)) continue;
                if (t.FullName == name || t.Namespace == null) return t;
                if (best == null) best = t;
            }
            return best;
        }
    }
}
