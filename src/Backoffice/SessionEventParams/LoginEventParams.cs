/*
 * The LOGIN event: device, timezone, level and test-player details plus resource and attribute
 * lists, both written as top-level pairs in the event's JSON.
 */
using System;
using Backoffice.SessionData;

namespace Backoffice.SessionEventParams
{
    [Serializable]
    public class LoginEventParams : EventParams
    {
        public string timezone;
        public string device_id;
        public string device_description;
        public string os_version;
        public string resolution;
        public AdditionalParamsSessionData resourceData;
        public AdditionalParamsSessionData attributeData;
        public string linked_player_id;
        public int main_level;
        public int secondary_level;
        public string device_advertising_id;
        public int is_test_player;

        public LoginEventParams()
        {
            event_name = "LOGIN";
            // Five resource slots, ids 1 to 5, each filled through Set(key, amount) found by id.
            resourceData = new AdditionalParamsSessionData
            {
                new SessionParam(1, "resource1_id", "resource_amount_1"),
                new SessionParam(2, "resource2_id", "resource_amount_2"),
                new SessionParam(3, "resource3_id", "resource_amount_3"),
                new SessionParam(4, "resource4_id", "resource_amount_4"),
                new SessionParam(5, "resource5_id", "resource_amount_5")
            };

            // A single attribute slot; it shares id 1 with a resource slot, but the lists are
            // separate and write different JSON names, so they do not clash.
            attributeData = new AdditionalParamsSessionData
            {
                new SessionParam(1,"attribute_name1","attribute_value1")
            };
        }
    }
}
