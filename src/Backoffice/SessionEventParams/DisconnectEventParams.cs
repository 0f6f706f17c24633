/*
 * The DISCONNECT event: linked player and main level plus five resource slots whose pairs are
 * written at the event's top level.
 */
using System;
using Backoffice.SessionData;

namespace Backoffice.SessionEventParams
{
    [Serializable]
    public class DisconnectEventParams : EventParams
    {
        public string linked_player_id;
        public int main_level;
        public AdditionalParamsSessionData resourceData;
        public DisconnectEventParams()
        {
            event_name = "DISCONNECT";
            // Slot ids run 1 to 5, and unset slots still appear in the JSON with an empty key and
            // value 0.
            resourceData = new AdditionalParamsSessionData
            {
                new SessionParam(1, "resource1_id", "resource_amount_1"),
                new SessionParam(2, "resource2_id", "resource_amount_2"),
                new SessionParam(3, "resource3_id", "resource_amount_3"),
                new SessionParam(4, "resource4_id", "resource_amount_4"),
                new SessionParam(5, "resource5_id", "resource_amount_5"),
            };
        }
    }
}
