// Stand-in for the SimpleJSON library (the JSONNode / JSONClass / JSONArray / JSONData API): a JSON tree
// with string-keyed and indexed access, string-typed leaf values read through AsInt/AsFloat/AsBool,
// parsing handed on to System.Text.Json and writing of correct JSON text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        public virtual JSONNode this[int aIndex] { get { return null; } set { } }

        public virtual JSONNode this[string aKey] { get { return null; } set { } }

        public virtual string Value { get { return ""; } set { } }

        public virtual int Count { get { return 0; } }

        public virtual void Add(string aKey, JSONNode aItem) { }

        public virtual void Add(JSONNode aItem)
        {
            Add("", aItem);
        }

        public virtual JSONNode Remove(string aKey) { return null; }

        public virtual JSONNode Remove(int aIndex) { return null; }

        public virtual JSONNode Remove(JSONNode aNode) { return aNode; }

        public virtual int AsInt
        {
            get
            {
                int v;
                if (int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v)) return v;
                double d;
                // Beyond the library, which only tries int.TryParse and gives 0 otherwise, a
                // decimal text is truncated here: "3.7" reads as 3 and "-2.9" as -2, while "1e10"
                // lies past int.MaxValue and gives 0.
                if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) && d >= int.MinValue && d <= int.MaxValue) return (int)d;
                return 0;
            }
            // The library's As setters use the current culture's ToString; here every value is
            // written with the invariant culture, and AsFloat and AsDouble also use the round-trip
            // "R" format.
            set { Value = value.ToString(CultureInfo.InvariantCulture); }
        }

        public virtual float AsFloat
        {
            get
            {
                float v;
                return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0f;
            }
            set { Value = value.ToString("R", CultureInfo.InvariantCulture); }
        }

        public virtual double AsDouble
        {
            get
            {
                double v;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0.0;
            }
            set { Value = value.ToString("R", CultureInfo.InvariantCulture); }
        }

        public virtual bool AsBool
        {
            get
            {
                bool v;
                if (bool.TryParse(Value, out v)) return v;
                return !string.IsNullOrEmpty(Value);
            }
            set { Value = value ? "true" : "false"; }
        }

        public virtual JSONArray AsArray { get { return this as JSONArray; } }

        public virtual JSONClass AsObject { get { return this as JSONClass; } }

        public static implicit operator JSONNode(string s)
        {
            return new JSONData(s);
        }

        public static implicit operator string(JSONNode d)
        {
            return (d == null) ? null : d.Value;
        }

        // A missing key reads as a node that equals null, as in the library.
        public static bool operator ==(JSONNode a, object b)
        {
            if (b == null && a is JSONLazyCreator) return true;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return ReferenceEquals(this, obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            WriteTo(sb);
            return sb.ToString();
        }

        internal virtual void WriteTo(StringBuilder sb)
        {
            // A bare JSONNode writes as an empty JSON string; the library's JSONNode.ToString()
            // returns the text JSONNode.
            sb.Append("\"\"");
        }

        internal static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s ?? "")
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }

        public static JSONNode Parse(string aJSON)
        {
            if (string.IsNullOrWhiteSpace(aJSON)) return null;
            JsonDocumentOptions options = new JsonDocumentOptions
            {
                AllowTrailingCommas = true,
                CommentHandling = JsonCommentHandling.Skip
            };
            using (JsonDocument doc = JsonDocument.Parse(aJSON, options))
            {
                return FromElement(doc.RootElement);
            }
        }

        static JSONNode FromElement(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    JSONClass obj = new JSONClass();
                    foreach (JsonProperty p in e.EnumerateObject()) obj.Add(p.Name, FromElement(p.Value));
                    return obj;
                case JsonValueKind.Array:
                    JSONArray arr = new JSONArray();
                    foreach (JsonElement item in e.EnumerateArray()) arr.Add(FromElement(item));
                    return arr;
                case JsonValueKind.String:
                    return new JSONData(e.GetString());
                case JsonValueKind.Number:
                    return new JSONData(e.GetRawText(), JSONData.Kind.Number);
                case JsonValueKind.True:
                    return new JSONData(true);
                case JsonValueKind.False:
                    return new JSONData(false);
                default:
                    // The library reads a null literal as the text "null".
                    return new JSONData("null", JSONData.Kind.Null);
            }
        }
    }

    public class JSONArray : JSONNode, IEnumerable
    {
        readonly List<JSONNode> m_List = new List<JSONNode>();

        public override JSONNode this[int aIndex]
        {
            get
            {
                if (aIndex < 0 || aIndex >= m_List.Count) return new JSONLazyCreator(this);
                return m_List[aIndex];
            }
            set
            {
                if (aIndex < 0 || aIndex >= m_List.Count) m_List.Add(value);
                else m_List[aIndex] = value;
            }
        }

        public override JSONNode this[string aKey]
        {
            get { return new JSONLazyCreator(this); }
            set { m_List.Add(value); }
        }

        public override int Count { get { return m_List.Count; } }

        public override void Add(string aKey, JSONNode aItem)
        {
            m_List.Add(aItem);
        }

        public override JSONNode Remove(int aIndex)
        {
            if (aIndex < 0 || aIndex >= m_List.Count) return null;
            JSONNode tmp = m_List[aIndex];
            m_List.RemoveAt(aIndex);
            return tmp;
        }

        public override JSONNode Remove(JSONNode aNode)
        {
            m_List.Remove(aNode);
            return aNode;
        }

        public IEnumerator GetEnumerator()
        {
            foreach (JSONNode n in m_List) yield return n;
        }

        internal override void WriteTo(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < m_List.Count; i++)
            {
                if (i > 0) sb.Append(',');
                if (m_List[i] == null || m_List[i] is JSONLazyCreator) sb.Append("null");
                else m_List[i].WriteTo(sb);
            }
            sb.Append(']');
        }
    }

    public class JSONClass : JSONNode, IEnumerable
    {
        readonly Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();
        // Keys in the order they were added, so output keeps the input's order.
        readonly List<string> m_Keys = new List<string>();

        public override JSONNode this[string aKey]
        {
            get
            {
                JSONNode n;
                // A null key gives a lazy creator here; in the library the dictionary lookup
                // throws ArgumentNullException for a null key.
                if (aKey != null && m_Dict.TryGetValue(aKey, out n)) return n;
                return new JSONLazyCreator(this, aKey);
            }
            set { Add(aKey, value); }
        }

        public override JSONNode this[int aIndex]
        {
            get
            {
                if (aIndex < 0 || aIndex >= m_Keys.Count) return null;
                return m_Dict[m_Keys[aIndex]];
            }
            set
            {
                if (aIndex < 0 || aIndex >= m_Keys.Count) return;
                m_Dict[m_Keys[aIndex]] = value;
            }
        }

        public override int Count { get { return m_Dict.Count; } }

        public IEnumerable<string> Keys { get { return m_Keys.ToArray(); } }

        public override void Add(string aKey, JSONNode aItem)
        {
            if (string.IsNullOrEmpty(aKey)) aKey = Guid.NewGuid().ToString();
            if (!m_Dict.ContainsKey(aKey)) m_Keys.Add(aKey);
            m_Dict[aKey] = aItem;
        }

        public override JSONNode Remove(string aKey)
        {
            JSONNode tmp;
            if (aKey == null || !m_Dict.TryGetValue(aKey, out tmp)) return null;
            m_Dict.Remove(aKey);
            m_Keys.Remove(aKey);
            return tmp;
        }

        public override JSONNode Remove(int aIndex)
        {
            if (aIndex < 0 || aIndex >= m_Keys.Count) return null;
            return Remove(m_Keys[aIndex]);
        }

        public override JSONNode Remove(JSONNode aNode)
        {
            string key = m_Keys.FirstOrDefault(k => ReferenceEquals(m_Dict[k], aNode));
            return key == null ? null : Remove(key);
        }

        public IEnumerator GetEnumerator()
        {
            // Enumerating a snapshot of the keys lets the caller remove entries inside a foreach;
            // the library enumerates its dictionary directly, which throws once the dictionary is
            // changed mid-loop.
            foreach (string k in m_Keys.ToArray()) yield return new KeyValuePair<string, JSONNode>(k, m_Dict[k]);
        }

        internal override void WriteTo(StringBuilder sb)
        {
            sb.Append('{');
            bool first = true;
            foreach (string k in m_Keys)
            {
                JSONNode n = m_Dict[k];
                if (!first) sb.Append(',');
                first = false;
                WriteString(sb, k);
                sb.Append(':');
                if (n == null || n is JSONLazyCreator) sb.Append("null");
                else n.WriteTo(sb);
            }
            sb.Append('}');
        }
    }

    public class JSONData : JSONNode
    {
        internal enum Kind { String, Number, Bool, Null }

        string m_Data;
        Kind m_Kind;

        public override string Value
        {
            get { return m_Data; }
            set
            {
                m_Data = value;
                m_Kind = Kind.String;
            }
        }

        public JSONData(string aData)
        {
            m_Data = aData;
            m_Kind = Kind.String;
        }

        internal JSONData(string aData, Kind kind)
        {
            m_Data = aData;
            m_Kind = kind;
        }

        public JSONData(float aData)
        {
            AsFloat = aData;
        }

        public JSONData(double aData)
        {
            AsDouble = aData;
        }

        public JSONData(bool aData)
        {
            AsBool = aData;
        }

        public JSONData(int aData)
        {
            AsInt = aData;
        }

        public override int AsInt
        {
            get { return base.AsInt; }
            set { m_Data = value.ToString(CultureInfo.InvariantCulture); m_Kind = Kind.Number; }
        }

        public override float AsFloat
        {
            get { return base.AsFloat; }
            set { m_Data = value.ToString("R", CultureInfo.InvariantCulture); m_Kind = IsFinite(value) ? Kind.Number : Kind.String; }
        }

        public override double AsDouble
        {
            get { return base.AsDouble; }
            set { m_Data = value.ToString("R", CultureInfo.InvariantCulture); m_Kind = IsFinite(value) ? Kind.Number : Kind.String; }
        }

        public override bool AsBool
        {
            get { return base.AsBool; }
            set { m_Data = value ? "true" : "false"; m_Kind = Kind.Bool; }
        }

        static bool IsFinite(double v)
        {
            return !double.IsNaN(v) && !double.IsInfinity(v);
        }

        internal override void WriteTo(StringBuilder sb)
        {
            // Numbers, bools and null go out bare, so a parsed 5 writes as 5 and a parsed null as
            // null; the library's JSONData writes every value quoted, 5 as "5".
            if (m_Kind == Kind.Number || m_Kind == Kind.Bool || m_Kind == Kind.Null) sb.Append(m_Data);
            else WriteString(sb, m_Data);
        }
    }

    // The node a missing key or index reads as: it equals null, and setting a value on it adds that
    // value to its parent under the key.
    internal class JSONLazyCreator : JSONNode
    {
        JSONNode m_Node;
        readonly string m_Key;

        public JSONLazyCreator(JSONNode aNode)
        {
            m_Node = aNode;
            m_Key = null;
        }

        public JSONLazyCreator(JSONNode aNode, string aKey)
        {
            m_Node = aNode;
            m_Key = aKey;
        }

        void Set(JSONNode aVal)
        {
            if (ReferenceEquals(m_Node, null)) return;
            if (m_Key == null) m_Node.Add(aVal);
            else m_Node.Add(m_Key, aVal);
            m_Node = null;
        }

        public override JSONNode this[int aIndex]
        {
            get { return new JSONLazyCreator(this); }
            set
            {
                JSONArray tmp = new JSONArray();
                tmp.Add(value);
                Set(tmp);
            }
        }

        public override JSONNode this[string aKey]
        {
            get { return new JSONLazyCreator(this, aKey); }
            set
            {
                JSONClass tmp = new JSONClass();
                tmp.Add(aKey, value);
                Set(tmp);
            }
        }

        public override void Add(JSONNode aItem)
        {
            JSONArray tmp = new JSONArray();
            tmp.Add(aItem);
            Set(tmp);
        }

        public override void Add(string aKey, JSONNode aItem)
        {
            JSONClass tmp = new JSONClass();
            tmp.Add(aKey, aItem);
            Set(tmp);
        }

        public override string Value
        {
            get { return ""; }
            set { Set(new JSONData(value)); }
        }

        public override int AsInt
        {
            get { return 0; }
            set { Set(new JSONData(value)); }
        }

        public override float AsFloat
        {
            get { return 0f; }
            set { Set(new JSONData(value)); }
        }

        public override double AsDouble
        {
            get { return 0.0; }
            set { Set(new JSONData(value)); }
        }

        public override bool AsBool
        {
            get { return false; }
            set { Set(new JSONData(value)); }
        }

        public override JSONArray AsArray
        {
            get
            {
                JSONArray tmp = new JSONArray();
                Set(tmp);
                return tmp;
            }
        }

        public override JSONClass AsObject
        {
            get
            {
                JSONClass tmp = new JSONClass();
                Set(tmp);
                return tmp;
            }
        }

        public override string ToString()
        {
            return "";
        }

        internal override void WriteTo(StringBuilder sb)
        {
            sb.Append("null");
        }
    }

    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            return JSONNode.Parse(aJSON);
        }
    }
}
