/*
 * Reports a SET_LEVEL event with a level id, a level type id and a five-entry resource collection
 * whose ids run from 1 to 5.
 */
using System;
using Backoffice.SessionData;

namespace Backoffice.SessionEventParams
{
    [Serializable]
    public class SetLevelEventParams : EventParams
    {
        public int level_id;
        public int level_type_id;
        /// <summary>
        /// Field initializer, so every new SetLevelEventParams gets its own list of resource
        /// entries before the constructor sets event_name.
        /// </summary>
        public AdditionalParamsSessionData resourceData = new AdditionalParamsSessionData
        {
            new SessionParam(attribute_id:  1, attribute_name: "resource1_id" , attribute_value: "resource_amount_1"),
            new SessionParam(attribute_id:  2, attribute_name: "resource2_id" , attribute_value: "resource_amount_2"),
            new SessionParam(attribute_id:  3, attribute_name: "resource3_id" , attribute_value: "resource_amount_3"),
            new SessionParam(attribute_id:  4, attribute_name: "resource4_id" , attribute_value: "resource_amount_4"),
            new SessionParam(attribute_id:  5, attribute_name: "resource5_id" , attribute_value: "resource_amount_5"),
        };

        public SetLevelEventParams()
        {
            event_name = "SET_LEVEL";
        }
    }
}
