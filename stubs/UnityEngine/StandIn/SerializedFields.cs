// Stand-in engine: Unity's serialization rules, shared by Instantiate, placeholders and JsonUtility.
// Serialized = instance fields that are public or [SerializeField], not [NonSerialized], not readonly/const,
// of a serializable type (primitives, string, enums, UnityEngine.Object references, [Serializable] classes
// and structs, engine value types, List<T> and T[] of these). As Unity's serializer does, a fresh object gets
// "" for a null string, empty lists/arrays and new [Serializable] values; Unity object references stay null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.StandIn
{
    /// <summary>
    /// Get lists a type's serialized fields, starting at its base-most user class and working down,
    /// and caches the list per type. GetAll, which is used only for engine-namespace types, takes
    /// every instance field except fields that hold delegates. ApplyDefaults fills null strings,
    /// arrays, lists and serializable classes with empty or new values down to MaxDepth levels, and
    /// skips any type that fails to construct. CopyFields rebuilds arrays, lists and serializable
    /// objects field by field, sends Unity objects through remap, and copies the dictionaries and
    /// hash sets of engine types through their copy constructors. It shares every other value as it
    /// is, including anything nested more than MaxDepth + 3 levels deep.
    /// </summary>
    internal static class SerializedFields
    {
        const int MaxDepth = 7;
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, FieldInfo[]> s_Serialized = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, FieldInfo[]> s_All = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, bool> s_SerializableType = new Dictionary<Type, bool>();

        static bool IsEngineBase(Type t)
        {
            return t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
                || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(ValueType);
        }

        // Engine types (the stand-ins of Unity's native components and values) keep all their state on copy.
        internal static bool IsEngineFamily(Type t)
        {
            string ns = t.Namespace;
            return ns != null && (ns == "UnityEngine" || ns.StartsWith("UnityEngine.", StringComparison.Ordinal));
        }

        internal static FieldInfo[] Get(Type type)
        {
            FieldInfo[] fields;
            if (s_Serialized.TryGetValue(type, out fields)) return fields;
            List<Type> chain = new List<Type>();
            for (Type t = type; !IsEngineBase(t); t = t.BaseType) chain.Insert(0, t);
            List<FieldInfo> list = new List<FieldInfo>();
            foreach (Type t in chain)
                foreach (FieldInfo f in t.GetFields(Flags))
                {
                    if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    if (!IsSerializableType(f.FieldType)) continue;
                    list.Add(f);
                }
            fields = list.ToArray();
            s_Serialized[type] = fields;
            return fields;
        }

        static FieldInfo[] GetAll(Type type)
        {
            FieldInfo[] fields;
            if (s_All.TryGetValue(type, out fields)) return fields;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; !IsEngineBase(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Flags))
                    if (!f.IsStatic && !f.IsLiteral && !HoldsDelegates(f.FieldType)) list.Add(f);
            fields = list.ToArray();
            s_All[type] = fields;
            return fields;
        }

        static bool HoldsDelegates(Type t)
        {
            if (typeof(Delegate).IsAssignableFrom(t)) return true;
            if (t.IsArray) return HoldsDelegates(t.GetElementType());
            if (t.IsGenericType) foreach (Type a in t.GetGenericArguments()) if (HoldsDelegates(a)) return true;
            return false;
        }

        internal static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        internal static Type ElementType(Type t)
        {
            return t.IsArray ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : null;
        }

        internal static bool IsSerializableType(Type t)
        {
            bool result;
            if (s_SerializableType.TryGetValue(t, out result)) return result;
            s_SerializableType[t] = false; // guards recursion
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) result = true;
            else if (typeof(Object).IsAssignableFrom(t)) result = true;
            else if (t.IsArray || IsList(t))
            {
                Type e = ElementType(t);
                result = (!t.IsArray || t.GetArrayRank() == 1) && !e.IsArray && !IsList(e) && IsSerializableType(e);
            }
            else if (t.IsAbstract || t.IsInterface || t.IsPointer || typeof(Delegate).IsAssignableFrom(t)) result = false;
            else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Nullable<>)) result = false;
            else if (IsEngineFamily(t)) result = t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false) || IsEngineData(t);
            else if (t.Namespace != null && t.Namespace.StartsWith("System", StringComparison.Ordinal)) result = false;
            else result = t.IsDefined(typeof(SerializableAttribute), false);
            s_SerializableType[t] = result;
            return result;
        }

        // Unity's serializable engine classes: curves, gradients, offsets and UnityEvents.
        static bool IsEngineData(Type t)
        {
            for (Type b = t; b != null; b = b.BaseType)
                if (b.Name == "AnimationCurve" || b.Name == "Gradient" || b.Name == "RectOffset" || b.Name.StartsWith("UnityEvent", StringComparison.Ordinal))
                    return true;
            return false;
        }

        static bool IsPlainClass(Type t)
        {
            return t.IsClass && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && !t.IsArray && !IsList(t);
        }

        internal static object NewInstance(Type t)
        {
            try
            {
                return Activator.CreateInstance(t, true);
            }
            catch (Exception)
            {
                return null;
            }
        }

        // ---- Unity's defaults on a fresh object ---------------------------------------------------------------

        internal static void ApplyDefaults(object target)
        {
            ApplyDefaults(target, 0);
        }

        static void ApplyDefaults(object target, int depth)
        {
            if (target == null || depth > MaxDepth) return;
            foreach (FieldInfo f in Get(target.GetType()))
            {
                Type t = f.FieldType;
                if (t.IsValueType || typeof(Object).IsAssignableFrom(t)) continue;
                object v = f.GetValue(target);
                if (v == null)
                {
                    if (t == typeof(string)) v = "";
                    else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
                    else if (depth < MaxDepth) v = NewInstance(t);
                    if (v == null) continue;
                    f.SetValue(target, v);
                }
                if (IsPlainClass(t)) ApplyDefaults(v, depth + 1);
            }
        }

        // ---- copying (Instantiate) -------------------------------------------------------------------------

        // Copies the state of src into dst (same type): serialized fields for scripts, every field for engine
        // types. References to Unity objects go through remap (references into a cloned tree point at the clone).
        internal static void CopyFields(object src, object dst, Func<Object, Object> remap)
        {
            CopyFields(src, dst, remap, 0);
        }

        static void CopyFields(object src, object dst, Func<Object, Object> remap, int depth)
        {
            bool all = IsEngineFamily(src.GetType());
            foreach (FieldInfo f in all ? GetAll(src.GetType()) : Get(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), remap, depth + 1, all));
        }

        static object CopyValue(object value, Func<Object, Object> remap, int depth, bool all)
        {
            if (value == null) return null;
            if (value is Object o) return remap(o);
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || depth > MaxDepth + 3) return value;
            if (t.IsArray && t.GetArrayRank() == 1)
            {
                Array src = (Array)value;
                Array copy = Array.CreateInstance(t.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++) copy.SetValue(CopyValue(src.GetValue(i), remap, depth + 1, all), i);
                return copy;
            }
            if (IsList(t))
            {
                IList src = (IList)value;
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object e in src) copy.Add(CopyValue(e, remap, depth + 1, all));
                return copy;
            }
            if (all && t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(Dictionary<,>) || t.GetGenericTypeDefinition() == typeof(HashSet<>)))
                return NewInstanceFrom(t, value);
            if (t.IsValueType) return value;
            if (!IsSerializableType(t)) return value;
            object dst = NewInstance(t);
            if (dst == null) return value;
            CopyFields(value, dst, remap, depth);
            return dst;
        }

        static object NewInstanceFrom(Type t, object source)
        {
            try
            {
                return Activator.CreateInstance(t, source);
            }
            catch (Exception)
            {
                return source;
            }
        }
    }
}
