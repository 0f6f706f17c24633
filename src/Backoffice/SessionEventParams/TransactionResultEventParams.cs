/*
 * Describes a TRANSACTION_RESULT event: external and internal transaction ids, a status id,
 * deposit and offer data, first-slot receive and bonus amounts, and two parameter collections.
 * PurchaseEventParams uses the same event name, so objects of both types are tagged
 * TRANSACTION_RESULT while carrying different field sets.
 */
using System;
using Backoffice.SessionData;

namespace Backoffice.SessionEventParams
{
    [Serializable]
    public class TransactionResultEventParams : EventParams
    {
        public string external_transaction_id;
        public string internal_transaction_id;
        public int transaction_status_id;
        public int receive_amount_1;
        public int bonus_amount_1;
        public int main_level;
        public float deposit_amount;
        public string deposit_currency;
        public string offer_id;
        public string offer_segment_id;
        /// <summary>
        /// Three attribute entries, ids 8, 9 and 10, one more than the SEND_TRANSACTION payload
        /// carries.
        /// </summary>
        public AdditionalParamsSessionData attributeData = new AdditionalParamsSessionData
        {
            new SessionParam(attribute_id: 8,  attribute_name: "attribute_name8" , attribute_value: "attribute_value8"),
            new SessionParam(attribute_id: 9,  attribute_name: "attribute_name9" , attribute_value: "attribute_value9"),
            new SessionParam(attribute_id: 10, attribute_name: "attribute_name10", attribute_value: "attribute_value10"),
        };
        /// <summary>
        /// The same five resource entries, ids 1 to 5, as SendTransactionEventParams and
        /// SetLevelEventParams; each instance gets a new collection.
        /// </summary>
        public AdditionalParamsSessionData resourceData = new AdditionalParamsSessionData
        {
            new SessionParam(attribute_id: 1,  attribute_name: "resource1_id" , attribute_value: "resource_amount_1"),
            new SessionParam(attribute_id: 2,  attribute_name: "resource2_id" , attribute_value: "resource_amount_2"),
            new SessionParam(attribute_id: 3,  attribute_name: "resource3_id" , attribute_value: "resource_amount_3"),
            new SessionParam(attribute_id: 4,  attribute_name: "resource4_id" , attribute_value: "resource_amount_4"),
            new SessionParam(attribute_id: 5,  attribute_name: "resource5_id" , attribute_value: "resource_amount_5"),
        };

        public TransactionResultEventParams()
        {
            event_name = "TRANSACTION_RESULT";
        }
    }
}
