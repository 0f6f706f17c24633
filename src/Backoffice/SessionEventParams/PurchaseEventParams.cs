/*
 * Carries a purchase's deposit, offer and internal transaction ids, with deposit_currency
 * defaulting to USD and event_name set to TRANSACTION_RESULT.
 */
using System;

namespace Backoffice.SessionEventParams
{
    [Serializable]
    public class PurchaseEventParams : EventParams
    {
        public string deposit_currency = "USD";
        public float deposit_amount;

        public string offer_id;

        public string internal_transaction_id;
        public PurchaseEventParams()
        {
            event_name = "TRANSACTION_RESULT";
        }
    }
}
