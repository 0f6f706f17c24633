/*
 * The PRODUCT_MOVEMENTS event: product, movement source, offer and payment fields plus attribute
 * and resource lists, whose pairs SerializeHelper writes straight into the event's top level.
 */
using System;
using Backoffice.SessionData;

namespace Backoffice.SessionEventParams
{
    [Serializable]
    public class ProductMovementEventParams : EventParams
    {
        public int main_level;
        public string movement_source_id;
        public int movement_source_type_id;
        public int product_action_id;
        public int product_count;
        public string product_id;
        public string product_name;
        public string offer_id;
        public string keyid;
        public int quest_order_id;
        public int secondary_level;
        public AdditionalParamsSessionData attributeData;
        public AdditionalParamsSessionData resourceData;
        public int payment_amount_1;
        public string payment_product_id_1;
        public string payment_product_name_1;
        
        public ProductMovementEventParams()
        {
            event_name = "PRODUCT_MOVEMENTS";
            // Attribute slots use ids 1, 2, 9 and 10, so attributeData[9] finds the third entry;
            // an id with no slot, such as 3, returns null.
            attributeData = new AdditionalParamsSessionData
            {
                new SessionParam(1, "attribute_name1", "attribute_value1"),
                new SessionParam(2, "attribute_name2", "attribute_value2"),
                new SessionParam(9, "attribute_name9", "attribute_value9"),
                new SessionParam(10, "attribute_name10", "attribute_value10")
            };

            // Ten resource slots with ids 1 to 10. resourceData[9] and attributeData[9] are
            // different entries in separate lists, and every slot is written even when unset, as
            // an empty key with value 0.
            resourceData = new AdditionalParamsSessionData
            {
                new SessionParam(1,"resource1_id", "resource_amount_1"),
                new SessionParam(2,"resource2_id","resource_amount_2"),
                new SessionParam(3,"resource3_id","resource_amount_3"),
                new SessionParam(4,"resource4_id","resource_amount_4"),
                new SessionParam(5,"resource5_id","resource_amount_5"),
                new SessionParam(6,"resource6_id","resource_amount_6"),
                new SessionParam(7,"resource7_id","resource_amount_7"),
                new SessionParam(8,"resource8_id","resource_amount_8"),
                new SessionParam(9,"resource9_id","resource_amount_9"),
                new SessionParam(10,"resource10_id","resource_amount_10")

            };
        }
    }
}
