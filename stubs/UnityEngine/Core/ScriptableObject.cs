// Stand-in for Unity's UnityEngine.ScriptableObject: a data object. CreateInstance gives its serialized
// fields Unity's defaults (empty strings and lists, new [Serializable] values) and calls Awake and OnEnable.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(string className)
        {
            Type t = StandIn.TypeFinder.Find(className, typeof(ScriptableObject));
            return t == null ? null : CreateInstance(t);
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = StandIn.Engine.CreateScriptableObject(type, null);
            StandIn.Engine.AwakeScriptableObject(so);
            return so;
        }

        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }
    }
}
