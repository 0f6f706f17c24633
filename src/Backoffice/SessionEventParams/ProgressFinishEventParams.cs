using System;
using Backoffice.SessionData;

namespace Backoffice.SessionEventParams
{
    /// <summary>
    /// Data for Finish Progress event 
    /// </summary>
    [Serializable]
    public class ProgressFinishEventParams : EventParams
    {
        /// <summary>
        /// ID from backoffice for item (fruit for example)
        /// </summary>
        public string category_id;
        /// <summary>
        /// Category types for backoffice event
        /// </summary>
        public string category_type;
        /// <summary>
        /// Rate in percent for item in event
        /// </summary>
        public string finish_rate;
        /// <summary>
        /// Does progress time depends on probability.
        /// 0 - Does not depend
        /// 1 - Depends
        /// </summary>
        public int is_time_depended;
        /// <summary>
        /// ID from droppingData for backoffice
        /// </summary>
        public string keyid;
        /// <summary>
        /// Name from droppingData for backoffice
        /// </summary>
        public string keyname;
        /// <summary>
        /// Level of game
        /// </summary>
        public int main_level;
        /// <summary>
        /// State from progressState for backoffice (open(0), wait(1) etc)
        /// </summary>
        public int state;
        /// <summary>
        /// Purchase(1), Rare Refill(2), Adventure(3), Bonus Game(4), Event(5), Offerwall(6)
        /// </summary>
        public string progress_type;
        /// <summary>
        /// Quest order number that starts with 1. If primary, fill it with -1
        /// </summary>
        public int quest_order_id;
        /// <summary>
        /// Secondary Level of game
        /// </summary>
        public int secondary_level;
        /// <summary>
        /// Additional data collection up to 20 params for game flow.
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
            new SessionParam(attribute_id: 10, attribute_name: "attribute_name10", attribute_value: "attribute_value10"),

            new SessionParam(attribute_id: 11, attribute_name: "event_attribute11_name", attribute_value: "event_attribute11_value"),
            new SessionParam(attribute_id: 12, attribute_name: "event_attribute12_name", attribute_value: "event_attribute12_value"),
            new SessionParam(attribute_id: 13, attribute_name: "event_attribute13_name", attribute_value: "event_attribute13_value"),
            new SessionParam(attribute_id: 14, attribute_name: "event_attribute14_name", attribute_value: "event_attribute14_value"),
            new SessionParam(attribute_id: 15, attribute_name: "event_attribute15_name", attribute_value: "event_attribute15_value"),
            new SessionParam(attribute_id: 16, attribute_name: "event_attribute16_name", attribute_value: "event_attribute16_value"),
            new SessionParam(attribute_id: 17, attribute_name: "event_attribute17_name", attribute_value: "event_attribute17_value"),
            new SessionParam(attribute_id: 18, attribute_name: "event_attribute18_name", attribute_value: "event_attribute18_value"),
        };
        /// <summary>
        /// Resource data from progress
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
            new SessionParam(attribute_id: 11, attribute_name: "resource11_id", attribute_value: "resource_amount_11"),
            new SessionParam(attribute_id: 12, attribute_name: "resource12_id", attribute_value: "resource_amount_12"),
            new SessionParam(attribute_id: 13, attribute_name: "resource13_id", attribute_value: "resource_amount_13"),
            new SessionParam(attribute_id: 14, attribute_name: "resource14_id", attribute_value: "resource_amount_14"),
            new SessionParam(attribute_id: 16, attribute_name: "resource16_id", attribute_value: "resource_amount_16"),
            new SessionParam(attribute_id: 17, attribute_name: "resource17_id", attribute_value: "resource_amount_17"),
            new SessionParam(attribute_id: 18, attribute_name: "resource18_id", attribute_value: "resource_amount_18"),
        };
        /// <summary>
        /// Fill factor of the bonus.
        /// If you use this parameter for coefficient - then fill this value 
        /// bonus_fill_factor = event_coefficient
        /// </summary>
        public float bonus_fill_factor;

        /// <summary>
        /// Custom data, fruit probabilty
        /// </summary>
        public CustomParamsSessionData fruitProbabiltyData = new CustomParamsSessionData
        {
            new CustomSessionParam(0, "fruit1_probabilty"),
            new CustomSessionParam(1, "fruit2_probabilty"),
            new CustomSessionParam(2, "fruit3_probabilty"),
            new CustomSessionParam(3, "fruit4_probabilty"),
            new CustomSessionParam(4, "fruit5_probabilty"),
            new CustomSessionParam(5, "fruit6_probabilty"),
            new CustomSessionParam(10, "fruit10_probabilty"),
        };
        
        /// <summary>
        /// Sets the name this event is reported under; a subclass or caller that overwrites
        /// event_name changes which event the back office records.
        /// </summary>
        public ProgressFinishEventParams()
        {
            // This string is the only thing in this class that identifies the event, so it must
            // stay unique among the event types that should be told apart.
            event_name = "PROGRESS_FINISH";
        }
    }
}
