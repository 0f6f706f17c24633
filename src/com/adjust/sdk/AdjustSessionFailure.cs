/*
 * Holds the details of a failed Adjust session: ID, message, timestamp, whether a retry will
 * happen, and a JSON response as a dictionary. It can be filled from a string-keyed map or from a
 * whole JSON string, and both read the same keys through AdjustUtils. The two paths differ: the
 * map path parses the response from a string value and parses WillRetry leniently, while the JSON
 * path reads the response as a nested node. Anything not found stays at its default.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;

namespace com.adjust.sdk {
    public class AdjustSessionFailure {

        public AdjustSessionFailure() {}

        public AdjustSessionFailure(Dictionary<string, string> sessionFailureDataMap) {
            // A null map leaves every property at its default.
            if (sessionFailureDataMap == null) {
              return;
            }

            this.Adid = AdjustUtils.TryGetValue(sessionFailureDataMap, AdjustUtils.KeyAdid);
            this.Message = AdjustUtils.TryGetValue(sessionFailureDataMap, AdjustUtils.KeyMessage);
            this.Timestamp = AdjustUtils.TryGetValue(sessionFailureDataMap, AdjustUtils.KeyTimestamp);

            bool willRetry;
            // TryParse accepts only true or false text, ignoring case; a missing or malformed
            // value leaves WillRetry false.
            var hasWillRetryKey = Boolean.TryParse(AdjustUtils.TryGetValue(sessionFailureDataMap, AdjustUtils.KeyWillRetry), out willRetry);

            if (hasWillRetryKey) {
                this.WillRetry = willRetry;
            }

            var jsonString = AdjustUtils.TryGetValue(sessionFailureDataMap, AdjustUtils.KeyJsonResponse);
            // JsonResponse is created only when the stored text parses to a JSON object; otherwise
            // it stays null.
            JSONNode jsonResponseNode = JSON.Parse(jsonString);
            if (jsonResponseNode != null && jsonResponseNode.AsObject != null) {
                this.JsonResponse = new Dictionary<string, object>();
                AdjustUtils.WriteJsonResponseDictionary(jsonResponseNode.AsObject, this.JsonResponse);
            }
        }

        public AdjustSessionFailure(string jsonString) {
            JSONNode allFields = JSON.Parse(jsonString);
            if (allFields == null) {
              return;
            }

            this.Adid = AdjustUtils.GetJsonString(allFields, AdjustUtils.KeyAdid);
            this.Message = AdjustUtils.GetJsonString(allFields, AdjustUtils.KeyMessage);
            this.Timestamp = AdjustUtils.GetJsonString(allFields, AdjustUtils.KeyTimestamp);
            // Convert.ToBoolean returns false for null but throws FormatException for text other
            // than true or false, unlike the TryParse used by the map constructor.
            this.WillRetry = Convert.ToBoolean(AdjustUtils.GetJsonString(allFields, AdjustUtils.KeyWillRetry));

            // Here the response is a nested node rather than a string to parse; if either check
            // fails, JsonResponse stays null.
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
        public bool WillRetry { get; set; }
        public Dictionary<string, object> JsonResponse { get; set; }

        /// <summary>
        /// Replaces any earlier JsonResponse with a fresh dictionary; when parsing yields null, the
        /// existing one is kept.
        /// </summary>
        public void BuildJsonResponseFromString(string jsonResponseString) {
            var jsonResponseNode = JSON.Parse(jsonResponseString);

            if (jsonResponseNode == null)
              return;

            this.JsonResponse = new Dictionary<string, object>();
            AdjustUtils.WriteJsonResponseDictionary(jsonResponseNode.AsObject, this.JsonResponse);
        }

        /// <summary>
        /// Serializes the stored response dictionary back into compact text through AdjustUtils.
        /// </summary>
        public string GetJsonResponse() {
            return AdjustUtils.GetJsonResponseCompact(this.JsonResponse);
        }

    }
}
