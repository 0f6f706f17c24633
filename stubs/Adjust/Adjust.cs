// Stand-in for the Adjust Unity SDK (namespace com.adjust.sdk): Adjust, AdjustEvent, AdjustLogLevel and
// AdjustUtils (the key names and JSON helpers the game's own AdjustSessionSuccess/Failure files use).
// Events are accepted and dropped; the game's own com/adjust/sdk files stay.
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;

namespace com.adjust.sdk
{
    public enum AdjustLogLevel { Verbose = 1, Debug, Info, Warn, Error, Assert, Suppress }

    public class AdjustEvent
    {
        internal readonly string eventToken;

        public AdjustEvent(string eventToken)
        {
            this.eventToken = eventToken;
        }
    }

    public static class Adjust
    {
        internal static readonly Dictionary<string, string> sessionPartnerParameters = new Dictionary<string, string>();

        /// <summary>
        /// The body is empty, so events are dropped here, unlike the Adjust SDK, which sends each
        /// tracked event to Adjust's servers.
        /// </summary>
        public static void trackEvent(AdjustEvent adjustEvent)
        {
        }

        public static void addSessionPartnerParameter(string key, string value)
        {
            sessionPartnerParameters[key] = value;
        }
    }

    public static class AdjustUtils
    {
        public static string KeyAdid = "adid";
        public static string KeyMessage = "message";
        public static string KeyTimestamp = "timestamp";
        public static string KeyWillRetry = "willRetry";
        public static string KeyJsonResponse = "jsonResponse";

        public static string TryGetValue(Dictionary<string, string> dictionary, string key)
        {
            string value;
            if (dictionary == null || !dictionary.TryGetValue(key, out value) || value == "") return null;
            return value;
        }

        public static string GetJsonString(JSONNode node, string key)
        {
            if (node == null) return null;
            JSONNode value = node[key];
            if (value == null) return null;
            return value.Value == "" ? null : value.Value;
        }

        // Copies a JSON object into a dictionary: objects become nested dictionaries, other values
        // their text.
        public static void WriteJsonResponseDictionary(JSONClass jsonObject, Dictionary<string, object> output)
        {
            if (jsonObject == null || output == null) return;
            foreach (object item in jsonObject)
            {
                KeyValuePair<string, JSONNode> pair = (KeyValuePair<string, JSONNode>)item;
                JSONClass child = pair.Value as JSONClass;
                if (child != null)
                {
                    Dictionary<string, object> nested = new Dictionary<string, object>();
                    WriteJsonResponseDictionary(child, nested);
                    output.Add(pair.Key, nested);
                }
                else
                {
                    output.Add(pair.Key, pair.Value == null ? null : pair.Value.Value);
                }
            }
        }

        // Writes a dictionary built by WriteJsonResponseDictionary back as compact JSON.
        public static string GetJsonResponseCompact(Dictionary<string, object> dictionary)
        {
            if (dictionary == null) return "";
            return ToNode(dictionary).ToString();
        }

        static JSONNode ToNode(Dictionary<string, object> dictionary)
        {
            JSONClass node = new JSONClass();
            foreach (KeyValuePair<string, object> pair in dictionary)
            {
                Dictionary<string, object> nested = pair.Value as Dictionary<string, object>;
                node.Add(pair.Key, nested != null ? ToNode(nested) : new JSONData(pair.Value == null ? "" : pair.Value.ToString()));
            }
            return node;
        }
    }
}
