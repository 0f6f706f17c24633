/*
 * A hand-written JSON writer plus string helpers for the event classes. ToJson reflects over an
 * object's public fields and writes each one whose type is serializable as a key/value pair. Types
 * marked with CustomSerializableAttribute write their own ToString output instead, which must
 * supply complete pairs each ending in a comma. The array overload joins objects into the JSON
 * array stored in batch files, Encrypt and Decrypt shift characters for .dat files, and
 * IsJsonArray and IsJsonObject sort reply bodies by their first and last characters.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace Backoffice
{
    /// <summary>
    /// Marks a type whose ToString already produces comma-terminated JSON pairs to be merged into
    /// the parent object.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class CustomSerializableAttribute : System.Attribute
    {
    }

    public static class SerializeHelper
    {
        /// <summary>
        /// Returns the first attribute of type T, inherited ones included, or null when there is
        /// none.
        /// </summary>
        public static T GetCustomAttribute<T>(this MemberInfo info) where T : Attribute
        {
            var attributes = info.GetCustomAttributes(true);
            foreach (var attribute in attributes)
            {
                if (attribute is T variable)
                {
                    return variable;
                }
            }

            return null;
        }
        
        /// <summary>
        /// Only public fields are written, in the order reflection returns them, and fields whose
        /// type is not marked serializable are skipped. Every pair ends with a comma, and the last
        /// one is trimmed before the closing brace.
        /// </summary>
        public static string ToJson(object target)
        {
            Type type = target.GetType();
            StringBuilder builder = new StringBuilder();
            builder.Append('{');
            var values = type.GetFields();
            for (int i = 0; i < values.Length; i++)
            {
                var value = values[i];
                var val = value.GetValue(target);
                Type t = value.FieldType;
                var customAttibute = GetCustomAttribute<CustomSerializableAttribute>(t);
                if (t.IsSerializable)
                {
                    if (customAttibute == null)
                    {
                        // Strings are quoted and escaped, bools are lowercased, and other
                        // values are formatted with the invariant culture.
                        builder.AppendFormat(CultureInfo.InvariantCulture, t != typeof(string) ? "\"{0}\":{1}," : "\"{0}\":\"{1}\",", value.Name,
                            t == typeof(bool) ? val.ToString().ToLower() : t == typeof(string) ? EscapeJson((string) val) : val);
                    }
                    else
                    {
                        // The custom type's pairs go straight into this object with no key of
                        // their own, so a resources list writes resource1_id and the other slots
                        // at the top level beside event_name.
                        builder.Append(val.ToString());
                    }
                }
            }

            builder.Remove(builder.Length - 1, 1);
            builder.Append('}');
            return builder.ToString();
        }

        private static string EscapeJson(string s)
        {
            if (s == null) return null;
            var sb = new StringBuilder(s.Length);
            foreach (char c in s)
            {
                if (c == '"' || c == '\\') sb.Append('\\').Append(c);
                else if (c < ' ') sb.AppendFormat(CultureInfo.InvariantCulture, "\\u{0:x4}", (int) c);
                else sb.Append(c);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Commas go only between elements, so an empty array gives [].
        /// </summary>
        public static string ToJson(object[] target)
        {
            var builder = new StringBuilder();
            builder.Append('[');
            for (int i = 0; i < target.Length; i++)
            {
                var obj = target[i];
                builder.Append(ToJson(obj));
                if (i < target.Length - 1)
                    builder.Append(',');
            }

            builder.Append(']');
            return builder.ToString();
        }

        /// <summary>
        /// Adds 111 to each UTF-16 code unit, wrapping as unchecked char arithmetic does, and
        /// stores the result as UTF-16 bytes; Decrypt subtracts the same amount.
        /// </summary>
        public static byte[] Encrypt(string str)
        {
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < str.Length; i++)
            {
                char c = (char) (str[i] + 111);
                builder.Append(c);
            }

            return Encoding.Unicode.GetBytes(builder.ToString());
        }

        public static string Decrypt(byte[] bytes)
        {
            string str = Encoding.Unicode.GetString(bytes);
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < str.Length; i++)
            {
                char c = (char) (str[i] - 111);
                builder.Append(c);
            }

            return builder.ToString();
        }

        /// <summary>
        /// Checks only the first and last characters, not the content between them.
        /// </summary>
        public static bool IsJsonArray(this string json)
        {
            if (String.IsNullOrEmpty(json)) return false;
            if (json[0] == '{') return false;
            if (json[0] == '[' && json[json.Length - 1] == ']') return true;
            return false;
        }

        public static bool IsJsonObject(this string json)
        {
            if (String.IsNullOrEmpty(json)) return false;
            if (json[0] == '{' && json[json.Length - 1] == '}') return true;
            return false;
        }
    }
}
