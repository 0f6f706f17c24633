// Stand-in for GameDevWare.Serialization (the Json class and SerializationOptions): writes an object
// graph as JSON and reads it back into typed objects by reflection. As in the library, a type marked
// [DataContract] is written by its [DataMember] fields and properties (public or not, under the
// member's Name); other types by their public fields and read/write properties.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Text.Json;

namespace GameDevWare.Serialization
{
    [Flags]
    public enum SerializationOptions
    {
        None = 0,
        PrettyPrint = 1
    }

    public static class Json
    {
        public static string SerializeToString<T>(T objectToSerialize, SerializationOptions options = SerializationOptions.None)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions
                {
                    Indented = (options & SerializationOptions.PrettyPrint) != 0,
                    Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping
                }))
                {
                    Write(writer, objectToSerialize);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        public static T Deserialize<T>(string json)
        {
            using (JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true }))
            {
                return (T)Read(doc.RootElement, typeof(T));
            }
        }

        sealed class Member
        {
            public string name;
            public Type type;
            public Func<object, object> get;
            public Action<object, object> set;
        }

        static readonly Dictionary<Type, List<Member>> members = new Dictionary<Type, List<Member>>();

        static List<Member> MembersOf(Type type)
        {
            List<Member> list;
            if (members.TryGetValue(type, out list)) return list;
            list = new List<Member>();
            bool contract = type.GetCustomAttribute<DataContractAttribute>() != null;
            BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | (contract ? BindingFlags.NonPublic : 0);
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                BindingFlags declared = flags | BindingFlags.DeclaredOnly;
                foreach (FieldInfo f in t.GetFields(declared))
                {
                    string name = NameOf(f, contract);
                    if (name == null || f.IsInitOnly && !contract || list.Any(m => m.name == name)) continue;
                    FieldInfo field = f;
                    list.Add(new Member { name = name, type = f.FieldType, get = field.GetValue, set = field.SetValue });
                }
                foreach (PropertyInfo p in t.GetProperties(declared))
                {
                    if (p.GetIndexParameters().Length > 0) continue;
                    string name = NameOf(p, contract);
                    if (name == null || list.Any(m => m.name == name)) continue;
                    MethodInfo getter = p.GetGetMethod(true);
                    MethodInfo setter = p.GetSetMethod(true);
                    if (getter == null) continue;
                    if (!contract && (setter == null || !setter.IsPublic || !getter.IsPublic)) continue;
                    PropertyInfo prop = p;
                    list.Add(new Member
                    {
                        name = name,
                        type = p.PropertyType,
                        get = o => prop.GetValue(o),
                        set = setter == null ? null : (o, v) => prop.SetValue(o, v)
                    });
                }
            }
            members[type] = list;
            return list;
        }

        static string NameOf(MemberInfo m, bool contract)
        {
            if (m.GetCustomAttribute<IgnoreDataMemberAttribute>() != null) return null;
            if (m is FieldInfo f && f.IsNotSerialized) return null;
            if (contract)
            {
                DataMemberAttribute dm = m.GetCustomAttribute<DataMemberAttribute>();
                if (dm == null) return null;
                return string.IsNullOrEmpty(dm.Name) ? m.Name : dm.Name;
            }
            return m.Name;
        }

        static void Write(Utf8JsonWriter w, object value)
        {
            if (value == null) { w.WriteNullValue(); return; }
            Type type = value.GetType();
            switch (value)
            {
                case string s: w.WriteStringValue(s); return;
                case char c: w.WriteStringValue(c.ToString()); return;
                case bool b: w.WriteBooleanValue(b); return;
                case Enum e: w.WriteStringValue(e.ToString()); return;
                case int i: w.WriteNumberValue(i); return;
                case long l: w.WriteNumberValue(l); return;
                case short sh: w.WriteNumberValue(sh); return;
                case byte by: w.WriteNumberValue(by); return;
                case sbyte sb: w.WriteNumberValue(sb); return;
                case uint ui: w.WriteNumberValue(ui); return;
                case ulong ul: w.WriteNumberValue(ul); return;
                case ushort us: w.WriteNumberValue(us); return;
                case decimal de: w.WriteNumberValue(de); return;
                case float fl:
                    if (float.IsNaN(fl) || float.IsInfinity(fl)) w.WriteNullValue(); else w.WriteNumberValue(fl);
                    return;
                case double d:
                    if (double.IsNaN(d) || double.IsInfinity(d)) w.WriteNullValue(); else w.WriteNumberValue(d);
                    return;
                case DateTime dt: w.WriteStringValue(dt.ToString("o", CultureInfo.InvariantCulture)); return;
                case Guid g: w.WriteStringValue(g.ToString()); return;
                case IDictionary dict:
                    w.WriteStartObject();
                    foreach (DictionaryEntry entry in dict)
                    {
                        w.WritePropertyName(Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
                        Write(w, entry.Value);
                    }
                    w.WriteEndObject();
                    return;
                case IEnumerable seq:
                    w.WriteStartArray();
                    foreach (object item in seq) Write(w, item);
                    w.WriteEndArray();
                    return;
            }
            w.WriteStartObject();
            foreach (Member m in MembersOf(type))
            {
                w.WritePropertyName(m.name);
                Write(w, m.get(value));
            }
            w.WriteEndObject();
        }

        static object Read(JsonElement e, Type type)
        {
            Type nullable = Nullable.GetUnderlyingType(type);
            if (e.ValueKind == JsonValueKind.Null || e.ValueKind == JsonValueKind.Undefined)
                return type.IsValueType && nullable == null ? Activator.CreateInstance(type) : null;
            if (nullable != null) type = nullable;

            if (type == typeof(object)) return ReadAny(e);
            if (type == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (type.IsEnum)
            {
                if (e.ValueKind == JsonValueKind.Number) return Enum.ToObject(type, e.GetInt64());
                return Enum.Parse(type, e.GetString(), true);
            }
            if (type == typeof(bool)) return e.ValueKind == JsonValueKind.String ? bool.Parse(e.GetString()) : e.GetBoolean();
            if (type == typeof(DateTime)) return DateTime.Parse(e.GetString(), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            if (type == typeof(Guid)) return Guid.Parse(e.GetString());
            if (type.IsPrimitive || type == typeof(decimal))
            {
                string text = e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
                return Convert.ChangeType(decimal.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture), type, CultureInfo.InvariantCulture);
            }
            if (type.IsArray)
            {
                Type item = type.GetElementType();
                List<object> values = e.EnumerateArray().Select(x => Read(x, item)).ToList();
                Array array = Array.CreateInstance(item, values.Count);
                for (int i = 0; i < values.Count; i++) array.SetValue(values[i], i);
                return array;
            }
            if (typeof(IDictionary).IsAssignableFrom(type))
            {
                Type[] args = type.IsGenericType ? type.GetGenericArguments() : new[] { typeof(string), typeof(object) };
                IDictionary dict = (IDictionary)Create(type);
                foreach (JsonProperty p in e.EnumerateObject())
                {
                    object key = args[0] == typeof(string) ? p.Name : args[0].IsEnum ? Enum.Parse(args[0], p.Name) : Convert.ChangeType(p.Name, args[0], CultureInfo.InvariantCulture);
                    dict[key] = Read(p.Value, args[1]);
                }
                return dict;
            }
            if (typeof(IList).IsAssignableFrom(type))
            {
                Type item = type.IsGenericType ? type.GetGenericArguments()[0] : typeof(object);
                IList list = (IList)Create(type);
                foreach (JsonElement x in e.EnumerateArray()) list.Add(Read(x, item));
                return list;
            }
            object obj = Create(type);
            List<Member> known = MembersOf(type);
            foreach (JsonProperty p in e.EnumerateObject())
            {
                Member m = known.FirstOrDefault(x => x.name == p.Name);
                if (m == null || m.set == null) continue;
                m.set(obj, Read(p.Value, m.type));
            }
            return obj;
        }

        static object Create(Type type)
        {
            ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (ctor != null) return ctor.Invoke(null);
            if (type.IsValueType) return Activator.CreateInstance(type);
            return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
        }

        // Values read into object-typed members: objects, lists, strings, bools and numbers.
        static object ReadAny(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> dict = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = ReadAny(p.Value);
                    return dict;
                case JsonValueKind.Array:
                    return e.EnumerateArray().Select(ReadAny).ToList();
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                case JsonValueKind.Number:
                    long l;
                    if (e.TryGetInt64(out l)) return l;
                    return e.GetDouble();
                default:
                    return null;
            }
        }
    }
}
