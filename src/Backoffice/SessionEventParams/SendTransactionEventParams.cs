/*
 * Describes a SEND_TRANSACTION event: deposit and offer details, receive and bonus amounts for the
 * first slot, transaction ids and two small parameter collections. Only event_name and the two
 * collections get values at construction; every other field keeps its default of null, 0 or 0.0
 * until a caller sets it.
 */
using System;
using Backoffice.SessionData;

namespace Backoffice.SessionEventParams
{
    [Serializable]
    public class SendTransactionEventParams : EventParams
    {
        public float deposit_amount;
        public string deposit_currency;
        public string internal_transaction_id;
        public string offer_id;
        public string package_id;
        public string offer_segment_id;
        public int receive_amount_1;
        public int bonus_amount_1;
        /// <summary>
        /// Holds just two entries, ids 8 and 10, built fresh for each instance.
        /// </summary>
        public AdditionalParamsSessionData attributeData = new AdditionalParamsSessionData
        {
            new SessionParam(attribute_id: 8,  attribute_name: "attribute_name8" , attribute_value: "attribute_value8"),
            new SessionParam(attribute_id: 10, attribute_name: "attribute_name10", attribute_value: "attribute_value10"),
        };
        /// <summary>
        /// Five resource entries with ids 1 to 5, created per instance.
        /// </summary>
        public AdditionalParamsSessionData resourceData = new AdditionalParamsSessionData
        {
            new SessionParam(attribute_id: 1,  attribute_name: "resource1_id" , attribute_value: "resource_amount_1"),
            new SessionParam(attribute_id: 2,  attribute_name: "resource2_id" , attribute_value: "resource_amount_2"),
            new SessionParam(attribute_id: 3,  attribute_name: "resource3_id" , attribute_value: "resource_amount_3"),
            new SessionParam(attribute_id: 4,  attribute_name: "resource4_id" , attribute_value: "resource_amount_4"),
            new SessionParam(attribute_id: 5,  attribute_name: "resource5_id" , attribute_value: "resource_amount_5"),
        };
        public int transaction_source_id;
        public float original_offer_amount;
        public int payment_method_id;
        public int main_level;

        public SendTransactionEventParams()
        {
            event_name = "SEND_TRANSACTION";
        }
    }
}
