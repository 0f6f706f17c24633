/*
 * Carries a USER_PROFILE event: the player's game id, a social id with its type, and nine
 * attribute entries.
 */
using System;
using Backoffice.SessionData;

namespace Backoffice.SessionEventParams
{
    [Serializable]
    public class UserProfileEventParams : EventParams
    {
        public string user_game_id;
        public string social_id;
        /// <summary>
        /// Defaults to 1, so an instance where it is never set carries social type 1.
        /// </summary>
        public int social_type_id = 1;
        /// <summary>
        /// Nine entries with ids 1 to 9, in id order; the list is rebuilt for every new instance
        /// because it is a field initializer.
        /// </summary>
        public AdditionalParamsSessionData attributeData = new AdditionalParamsSessionData
        {
            new SessionParam(attribute_id: 1,  attribute_name: "attribute_name1" , attribute_value: "attribute_value1"),
            new SessionParam(attribute_id: 2,  attribute_name: "attribute_name2" , attribute_value: "attribute_value2"),
            new SessionParam(attribute_id: 3,  attribute_name: "attribute_name3" , attribute_value: "attribute_value3"),
            new SessionParam(attribute_id: 4,  attribute_name: "attribute_name4" , attribute_value: "attribute_value4"),
            new SessionParam(attribute_id: 5,  attribute_name: "attribute_name5" , attribute_value: "attribute_value5"),
            new SessionParam(attribute_id: 6,  attribute_name: "attribute_name6" , attribute_value: "attribute_value6"),
            new SessionParam(attribute_id: 7,  attribute_name: "attribute_name7" , attribute_value: "attribute_value7"),
            new SessionParam(attribute_id: 8,  attribute_name: "attribute_name8" , attribute_value: "attribute_value8"),
            new SessionParam(attribute_id: 9,  attribute_name: "attribute_name9" , attribute_value: "attribute_value9"),
        };

        public UserProfileEventParams()
        {
            // Assigns the base type's event_name here, after the field initializers have run.
            event_name = "USER_PROFILE";
        }
    }
}
