/*
 * The DEPOSIT_TRIGGER event: trigger, item and transaction fields plus a resources list whose
 * pairs are written at the event's top level.
 */
using System;
using Backoffice.SessionData;
using UnityEngine;

namespace Backoffice.SessionEventParams
{
    [Serializable]
    public class DepositTriggerEventParams : EventParams
    {
        public int main_level;
        public string internal_transaction_id;
        public string trigger_type;
        public string trigger_type_id;
        public string trigger_id;
        public int action_id;
        public string player_location;
        public string item_id;
        public string item_name;
        public AdditionalParamsSessionData resources;

        public DepositTriggerEventParams()
        {
            event_name = "DEPOSIT_TRIGGER";
            // Six slots with ids 1 to 5 and 15. Fill them by id, for example
            // resources[15].Set(key, amount), since the indexer matches ids, not positions.
            resources = new AdditionalParamsSessionData
            {
                new SessionParam(1,"resource1_id", "resource_amount_1"),
                new SessionParam(2,"resource2_id","resource_amount_2"),
                new SessionParam(3,"resource3_id","resource_amount_3"),
                new SessionParam(4,"resource4_id","resource_amount_4"),
                new SessionParam(5,"resource5_id","resource_amount_5"),
                new SessionParam(15,"resource15_id","resource_amount_15"),
            };
        }
    }
}
