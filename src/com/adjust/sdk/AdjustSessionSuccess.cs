/*
 * Holds the details of a successful Adjust session: ID, message, timestamp and a JSON response as
 * a dictionary. It can be filled from a string-keyed map, where the response arrives as a JSON
 * string to parse, or from a whole JSON string, where the response is a nested node. Missing input
 * leaves properties at their defaults, and GetJsonResponse turns the dictionary back into compact
 * text.
 */
using System.Collections.Generic;
using SimpleJSON;

namespace com.adjust.sdk {
    public class AdjustSessionSuccess {

        public AdjustSessionSuccess() {
        }

        public AdjustSessionSuccess(Dictionary<string, string> sessionSuccessDataMap) {
            // A null map leaves every property null.
            if (sessionSuccessDataMap == null) {
                return;
            }

            this.Adid = AdjustUtils.TryGetValue(sessionSuccessDataMap, AdjustUtils.KeyAdid);
            this.Message = AdjustUtils.TryGetValue(sessionSuccessDataMap, AdjustUtils.KeyMessage);
            this.Timestamp = AdjustUtils.TryGetValue(sessionSuccessDataMap, AdjustUtils.KeyTimestamp);

            var jsonString = AdjustUtils.TryGetValue(sessionSuccessDataMap, AdjustUtils.KeyJsonResponse);
            JSONNode jsonResponseNode = JSON.Parse(jsonString);
            // JsonResponse is created only when the stored value parses to a JSON object, so it
            // may stay null.
            if (jsonResponseNode != null && jsonResponseNode.AsObject != null) {
                this.JsonResponse = new Dictionary<string, object>();
                AdjustUtils.WriteJsonResponseDictionary(jsonResponseNode.AsObject, this.JsonResponse);
            }
        }

        public AdjustSessionSuccess(string jsonString) {
            JSONNode allFields = JSON.Parse(jsonString);
            if (allFields == null) {
                return;
            }

            this.Adid = AdjustUtils.GetJsonString(allFields, AdjustUtils.KeyAdid);
            this.Message = AdjustUtils.GetJsonString(allFields, AdjustUtils.KeyMessage);
            this.Timestamp = AdjustUtils.GetJsonString(allFields, AdjustUtils.KeyTimestamp);

            // The response is read as a nested node here; if either null check fails, construction
            // ends with JsonResponse still null.
            JSONNode jsonResponseNode = allFields[AdjustUtils.KeyJsonResponse];
            if (jsonResponseNode == null) {
              return;
            }
            if (jsonResponseNode.AsObject == null) {
              return;
            }

            this.JsonResponse = new Dictionary<string, object>();
            AdjustUtils.WriteJsonResponseDictionary(jsonResponseNode.AsObject, this.JsonResponse);
        }

        public string Adid { get; set; }
        public string Message { get; set; }
        public string Timestamp { get; set; }
        public Dictionary<string, object> JsonResponse { get; set; }

        /// <summary>
        /// Swaps in a new dictionary built from the parsed text, discarding any earlier one; a null
        /// parse result leaves JsonResponse as it was.
        /// </summary>
        public void BuildJsonResponseFromString(string jsonResponseString) {
            var jsonResponseNode = JSON.Parse(jsonResponseString);

            if (jsonResponseNode == null)
              return;

            this.JsonResponse = new Dictionary<string, object>();
            AdjustUtils.WriteJsonResponseDictionary(jsonResponseNode.AsObject, this.JsonResponse);
        }

        public string GetJsonResponse() {
            return AdjustUtils.GetJsonResponseCompact(this.JsonResponse);
        }
    }
}
