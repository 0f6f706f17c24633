// Stand-in for the JSONObject asset class (global namespace): a JSON object or array built field by
// field (AddField, Add) and written out as JSON text by ToString().
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL, BAKED }

    Type type = Type.NULL;
    List<JSONObject> list;
    List<string> keys;
    string str;
    double n;
    bool b;

    public JSONObject() { }

    public JSONObject(Type t)
    {
        type = t;
        if (t == Type.OBJECT || t == Type.ARRAY)
        {
            list = new List<JSONObject>();
            if (t == Type.OBJECT) keys = new List<string>();
        }
    }

    static JSONObject Value(object val)
    {
        if (val == null) return new JSONObject(Type.NULL);
        JSONObject j = val as JSONObject;
        if (j != null) return j;
        if (val is string s) return new JSONObject(Type.STRING) { str = s };
        if (val is bool flag) return new JSONObject(Type.BOOL) { b = flag };
        if (val is Enum) return new JSONObject(Type.STRING) { str = val.ToString() };
        if (val is IConvertible && (val is int || val is long || val is short || val is byte || val is sbyte || val is uint
            || val is ulong || val is ushort || val is float || val is double || val is decimal))
            return new JSONObject(Type.NUMBER) { n = Convert.ToDouble(val, CultureInfo.InvariantCulture), str = Convert.ToString(val, CultureInfo.InvariantCulture) };
        // Any other value (a SimpleJSON node, say) goes in as the JSON text it writes.
        if (val is SimpleJSON.JSONNode node)
            return node == null ? new JSONObject(Type.NULL) : new JSONObject(Type.BAKED) { str = node.ToString() };
        return new JSONObject(Type.STRING) { str = val.ToString() };
    }

    public void Add(JSONObject obj)
    {
        if (type != Type.ARRAY)
        {
            type = Type.ARRAY;
            list = new List<JSONObject>();
            keys = null;
        }
        // A null obj is kept as a NULL entry and written as null; the JSONObject asset's Add skips
        // a null obj and adds nothing.
        list.Add(obj ?? new JSONObject(Type.NULL));
    }

    public void Add(string str)
    {
        Add(Value(str));
    }

    public void AddField(string name, JSONObject obj)
    {
        if (type != Type.OBJECT)
        {
            type = Type.OBJECT;
            list = new List<JSONObject>();
            keys = new List<string>();
        }
        keys.Add(name);
        // Likewise a null obj becomes a field written as null here, where the asset's AddField
        // leaves the field out.
        list.Add(obj ?? new JSONObject(Type.NULL));
    }

    public void AddField(string name, string val) { AddField(name, Value(val)); }
    public void AddField(string name, bool val) { AddField(name, Value(val)); }
    public void AddField(string name, int val) { AddField(name, Value(val)); }
    public void AddField(string name, long val) { AddField(name, Value(val)); }
    public void AddField(string name, float val) { AddField(name, Value(val)); }
    public void AddField(string name, double val) { AddField(name, Value(val)); }
    public void AddField(string name, object val) { AddField(name, Value(val)); }

    // A string field whose text may hold quotes, backslashes or line breaks.
    public void AddFieldEscaped(string name, string val)
    {
        AddField(name, Value(val));
    }

    public void AddFieldIfNotNullAndNotEmpty(string name, string val)
    {
        if (!string.IsNullOrEmpty(val)) AddField(name, val);
    }

    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        Write(sb);
        return sb.ToString();
    }

    void Write(StringBuilder sb)
    {
        switch (type)
        {
            case Type.STRING:
                // Every string is escaped on output here, so quotes, backslashes and control
                // characters come out as escape sequences; the asset's STRING output puts str
                // between quotes unchanged.
                sb.Append(Quote(str));
                break;
            case Type.NUMBER:
                if (double.IsNaN(n) || double.IsInfinity(n)) sb.Append("null");
                else sb.Append(str ?? n.ToString("R", CultureInfo.InvariantCulture));
                break;
            case Type.BOOL:
                sb.Append(b ? "true" : "false");
                break;
            case Type.BAKED:
                sb.Append(str);
                break;
            case Type.OBJECT:
                sb.Append('{');
                for (int i = 0; i < list.Count; i++)
                {
                    if (i > 0) sb.Append(',');
                    sb.Append(Quote(keys[i])).Append(':');
                    list[i].Write(sb);
                }
                sb.Append('}');
                break;
            case Type.ARRAY:
                sb.Append('[');
                for (int i = 0; i < list.Count; i++)
                {
                    if (i > 0) sb.Append(',');
                    list[i].Write(sb);
                }
                sb.Append(']');
                break;
            default:
                sb.Append("null");
                break;
        }
    }

    static string Quote(string s)
    {
        if (s == null) return "null";
        StringBuilder sb = new StringBuilder(s.Length + 2);
        sb.Append('"');
        foreach (char c in s)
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
        return sb.ToString();
    }
}
