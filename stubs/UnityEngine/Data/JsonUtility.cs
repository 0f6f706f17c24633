// Stand-in for Unity's UnityEngine.JsonUtility, with Unity's rules: the serialized fields of
// StandIn/SerializedFields (public or [SerializeField], no properties, no dictionaries), nested [Serializable]
// types, List<T> and arrays, enums as numbers; missing members keep their values; FormerlySerializedAs names
// are read too; ISerializationCallbackReceiver is called. A reference to a Unity object is written as a string:
// a component by its class name (the prefab holding it), any other object by its name; reading one gives the
// stand-in's placeholder of that name (StandIn/Placeholders.Named).
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text.Encodings.Web;
using System.Text.Json;
using UnityEngine.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        const int MaxDepth = 10;

        public static string ToJson(object obj) { return ToJson(obj, false); }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            using (MemoryStream ms = new MemoryStream())
            {
                JsonWriterOptions options = new JsonWriterOptions { Indented = prettyPrint, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
                using (Utf8JsonWriter w = new Utf8JsonWriter(ms, options))
                    WriteObject(w, obj, 0);
                return System.Text.Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        /// <summary>
        /// Fields are taken from the runtime type of each value, not from the declared field type,
        /// so a derived instance in a base-typed field or list also writes its extra fields.
        /// Unity's JsonUtility is not polymorphic without SerializeReference and writes only the
        /// declared type's fields.
        /// </summary>
        static void WriteObject(Utf8JsonWriter w, object obj, int depth)
        {
            if (obj is ISerializationCallbackReceiver receiver) receiver.OnBeforeSerialize();
            w.WriteStartObject();
            if (depth < MaxDepth)
                foreach (FieldInfo f in StandIn.SerializedFields.Get(obj.GetType()))
                {
                    w.WritePropertyName(f.Name);
                    WriteValue(w, f.GetValue(obj), f.FieldType, depth + 1);
                }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, object value, Type type, int depth)
        {
            if (typeof(Object).IsAssignableFrom(type))
            {
                Object o = value as Object;
                w.WriteStringValue(o == null ? "" : o is Component ? o.GetType().Name : o.name);
                return;
            }
            if (type == typeof(string)) { w.WriteStringValue((string)value ?? ""); return; }
            if (type == typeof(bool)) { w.WriteBooleanValue((bool)value); return; }
            if (type.IsEnum) { w.WriteNumberValue(Convert.ToInt64(value)); return; }
            if (type == typeof(float)) { float f = (float)value; w.WriteNumberValue(float.IsNaN(f) || float.IsInfinity(f) ? 0f : f); return; }
            if (type == typeof(double)) { double d = (double)value; w.WriteNumberValue(double.IsNaN(d) || double.IsInfinity(d) ? 0d : d); return; }
            if (type == typeof(char)) { w.WriteNumberValue((int)(char)value); return; }
            if (type == typeof(ulong)) { w.WriteNumberValue((ulong)value); return; }
            if (type.IsPrimitive) { w.WriteNumberValue(Convert.ToInt64(value)); return; }
            Type element = StandIn.SerializedFields.ElementType(type);
            if (element != null)
            {
                w.WriteStartArray();
                // Read by index, as the list stands: the game may change it meanwhile (its save thread).
                IList list = value as IList;
                if (list != null)
                    for (int i = 0; i < list.Count; i++) WriteValue(w, list[i], element, depth + 1);
                w.WriteEndArray();
                return;
            }
            if (value == null) value = depth < MaxDepth ? StandIn.SerializedFields.NewInstance(type) : null;
            if (value == null) { w.WriteStartObject(); w.WriteEndObject(); return; }
            WriteObject(w, value, depth);
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrWhiteSpace(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (typeof(Object).IsAssignableFrom(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            object target = StandIn.SerializedFields.NewInstance(type);
            if (target == null) throw new ArgumentException("Cannot create an instance of " + type.FullName);
            using (JsonDocument doc = Parse(json))
                ReadInto(doc.RootElement, target, 0);
            return target;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrWhiteSpace(json) || objectToOverwrite == null) return;
            using (JsonDocument doc = Parse(json))
                ReadInto(doc.RootElement, objectToOverwrite, 0);
        }

        static JsonDocument Parse(string json)
        {
            try
            {
                return JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }

        static void ReadInto(JsonElement element, object target, int depth)
        {
            if (element.ValueKind != JsonValueKind.Object || depth > MaxDepth) return;
            foreach (FieldInfo f in StandIn.SerializedFields.Get(target.GetType()))
            {
                JsonElement member;
                if (!TryMember(element, f, out member)) continue;
                f.SetValue(target, ReadValue(member, f.FieldType, f.GetValue(target), depth + 1));
            }
            if (target is ISerializationCallbackReceiver receiver) receiver.OnAfterDeserialize();
        }

        static bool TryMember(JsonElement element, FieldInfo f, out JsonElement member)
        {
            if (element.TryGetProperty(f.Name, out member)) return true;
            foreach (FormerlySerializedAsAttribute old in f.GetCustomAttributes(typeof(FormerlySerializedAsAttribute), false))
                if (element.TryGetProperty(old.oldName, out member)) return true;
            return false;
        }

        static object ReadValue(JsonElement e, Type type, object existing, int depth)
        {
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (e.ValueKind != JsonValueKind.String || e.GetString().Length == 0) return null;
                return StandIn.Placeholders.Named(type, e.GetString());
            }
            if (e.ValueKind == JsonValueKind.Null) return type.IsValueType ? existing : type == typeof(string) ? "" : null;
            if (type == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (type == typeof(bool))
                return e.ValueKind == JsonValueKind.True || (e.ValueKind == JsonValueKind.Number && e.GetDouble() != 0);
            if (type.IsEnum)
            {
                if (e.ValueKind == JsonValueKind.Number) return Enum.ToObject(type, e.GetInt64());
                object parsed;
                return e.ValueKind == JsonValueKind.String && Enum.TryParse(type, e.GetString(), true, out parsed) ? parsed : existing;
            }
            if (type == typeof(char))
                return e.ValueKind == JsonValueKind.Number ? (char)e.GetInt32() : e.ValueKind == JsonValueKind.String && e.GetString().Length > 0 ? e.GetString()[0] : existing;
            if (type.IsPrimitive)
            {
                double d;
                if (e.ValueKind == JsonValueKind.Number) d = e.GetDouble();
                else if (e.ValueKind != JsonValueKind.String || !double.TryParse(e.GetString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d)) return existing;
                if (type == typeof(float)) return (float)d;
                if (type == typeof(double)) return d;
                if (type == typeof(long) && e.ValueKind == JsonValueKind.Number && e.TryGetInt64(out long l)) return l;
                if (type == typeof(ulong) && e.ValueKind == JsonValueKind.Number && e.TryGetUInt64(out ulong ul)) return ul;
                return Convert.ChangeType(Math.Truncate(d), type, System.Globalization.CultureInfo.InvariantCulture);
            }
            Type element = StandIn.SerializedFields.ElementType(type);
            if (element != null)
            {
                if (e.ValueKind != JsonValueKind.Array) return existing;
                IList list = (IList)Activator.CreateInstance(typeof(System.Collections.Generic.List<>).MakeGenericType(element));
                foreach (JsonElement item in e.EnumerateArray()) list.Add(ReadValue(item, element, null, depth + 1));
                if (!type.IsArray) return list;
                Array array = Array.CreateInstance(element, list.Count);
                list.CopyTo(array, 0);
                return array;
            }
            if (e.ValueKind != JsonValueKind.Object) return existing;
            object target = existing ?? StandIn.SerializedFields.NewInstance(type);
            // A [Serializable] class without a parameterless constructor is still read, as Unity does.
            if (target == null && !type.IsAbstract && !typeof(Object).IsAssignableFrom(type))
                target = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            if (target == null) return existing;
            ReadInto(e, target, depth);
            return target;
        }
    }
}
