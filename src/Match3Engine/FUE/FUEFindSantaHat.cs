/*
 * Points the tutorial step at the slot of the first cached SantaHat whose parent slot holds a
 * slot, or returns null when the cache is null or none qualifies.
 */
using UnityEngine;

namespace Match3Engine.FUE
{
    public class FUEFindSantaHat : FUEFindSlotByTypeAction
    {
        protected override Slot GetSlot()
        {
            var hats = FieldAssistant.main.GetCachedItems<SantaHat>();
            if (hats != null)
            {
                for (int i = 0; i < hats.Count; i++)
                {
                    if (hats[i].parentSlot.slot != null)
                        return hats[i].parentSlot.slot;
                }
            }

            return null;
        }
    }
}
