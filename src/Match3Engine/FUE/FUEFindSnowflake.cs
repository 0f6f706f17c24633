/*
 * Points the tutorial step at the first cached Snowflake whose parent slot has a slot, or returns
 * null when the cache is null or none qualifies.
 */
using UnityEngine;

namespace Match3Engine.FUE
{
    public class FUEFindSnowflake : FUEFindSlotByTypeAction
    {
        protected override Slot GetSlot()
        { 
            var sf = FieldAssistant.main.GetCachedItems<Snowflake>();
            if (sf != null)
            {
                for (int i = 0; i < sf.Count; i++)
                {
                    if (sf[i].parentSlot.slot != null)
                        return sf[i].parentSlot.slot;
                }
            }

            return null;
        }
    }
}
