/*
 * Describes the payload of a PROGRESS_START event: a serializable set of public fields plus two
 * pre-filled parameter collections, with the event name fixed by the constructor. Callers fill in
 * the plain fields after construction, and the base EventParams supplies the event_name field that
 * the constructor assigns.
 */
using System;
using Backoffice.SessionData;

namespace Backoffice.SessionEventParams
{
    /// <summary>
    /// Marked serializable so the public fields, including both collections, can be written out by
    /// a serializer.
    /// </summary>
    [Serializable]
    public class ProgressStartEventParams : EventParams
    {
        /// <summary>
        /// Each instance builds its own collection from this initializer, so edits on one event
        /// never reach another; it holds ten entries, with ids 1 to 5, 7 to 10 and 12.
        /// </summary>
        public AdditionalParamsSessionData attributeData = new AdditionalParamsSessionData
        {
            new SessionParam(attribute_id: 1, attribute_name: "attribute_name1" , attribute_value: "attribute_value1"),
            new SessionParam(attribute_id: 2, attribute_name: "attribute_name2" , attribute_value: "attribute_value2"),
            new SessionParam(attribute_id: 3, attribute_name: "attribute_name3" , attribute_value: "attribute_value3"),
            new SessionParam(attribute_id: 4, attribute_name: "attribute_name4" , attribute_value: "attribute_value4"),
            new SessionParam(attribute_id: 5, attribute_name: "attribute_name5" , attribute_value: "attribute_value5"),
            new SessionParam(attribute_id: 7, attribute_name: "attribute_name7" , attribute_value: "attribute_value7"),
            new SessionParam(attribute_id: 8, attribute_name: "attribute_name8" , attribute_value: "attribute_value8"),
            new SessionParam(attribute_id: 9, attribute_name: "attribute_name9" , attribute_value: "attribute_value9"),
            new SessionParam(attribute_id: 10, attribute_name: "attribute_name10", attribute_value: "attribute_value10"),

            new SessionParam(attribute_id: 12, attribute_name: "event_attribute12_name", attribute_value: "event_attribute12_value"),
        };
        /// <summary>
        /// Ten resource entries with ids 1 to 10, each pairing a resource id name with an amount
        /// name; a new collection is created for every instance.
        /// </summary>
        public AdditionalParamsSessionData resourceData = new AdditionalParamsSessionData
        {
            new SessionParam(attribute_id: 1,  attribute_name: "resource1_id" , attribute_value: "resource_amount_1"),
            new SessionParam(attribute_id: 2,  attribute_name: "resource2_id" , attribute_value: "resource_amount_2"),
            new SessionParam(attribute_id: 3,  attribute_name: "resource3_id" , attribute_value: "resource_amount_3"),
            new SessionParam(attribute_id: 4,  attribute_name: "resource4_id" , attribute_value: "resource_amount_4"),
            new SessionParam(attribute_id: 5,  attribute_name: "resource5_id" , attribute_value: "resource_amount_5"),
            new SessionParam(attribute_id: 6,  attribute_name: "resource6_id" , attribute_value: "resource_amount_6"),
            new SessionParam(attribute_id: 7,  attribute_name: "resource7_id" , attribute_value: "resource_amount_7"),
            new SessionParam(attribute_id: 8,  attribute_name: "resource8_id" , attribute_value: "resource_amount_8"),
            new SessionParam(attribute_id: 9,  attribute_name: "resource9_id" , attribute_value: "resource_amount_9"),
            new SessionParam(attribute_id: 10, attribute_name: "resource10_id", attribute_value: "resource_amount_10"),
        };

        public string category_id;
        public string category_type;
        public int is_time_depended;
        public string keyid;
        public string keyname;
        public int main_level;
        public string progress_type;
        public int quest_order_id;
        public int secondary_level;
        
        public ProgressStartEventParams()
        {
            // Runs after the field initializers above and tags the object with the event name that
            // sets it apart from the other EventParams types.
            event_name = "PROGRESS_START";
        }
    }
}
