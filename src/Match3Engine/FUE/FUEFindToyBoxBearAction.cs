/*
 * Points the tutorial step at a ToyBoxBear's slot, searching the cache for PowerLevel 2 first,
 * then PowerLevel 1, then any bear in a slot.
 */
using UnityEngine;

namespace Match3Engine.FUE
{
    public class FUEFindToyBoxBearAction : FUEFindSlotByTypeAction
    {
        protected override Slot GetSlot()
        { 
            var toyboxes = FieldAssistant.main.GetCachedItems(typeof(ToyBoxBear));
            // A null or empty cache skips all passes and yields null.
            if (toyboxes != null && toyboxes.Count > 0)
            {
                for (int i = 0; i < toyboxes.Count; i++)
                {
                    // Bears without a parent slot are never chosen in any pass. With levels [1, 2,
                    // 0] the second bear is returned by this first pass.
                    if ((toyboxes[i] as ToyBoxBear).PowerLevel == 2 && (toyboxes[i] as ToyBoxBear).parentSlot != null)
                        return (toyboxes[i] as ToyBoxBear).parentSlot.slot;
                }
                
                for (int i = 0; i < toyboxes.Count; i++)
                {
                    if ((toyboxes[i] as ToyBoxBear).PowerLevel == 1 && (toyboxes[i] as ToyBoxBear).parentSlot != null)
                        return (toyboxes[i] as ToyBoxBear).parentSlot.slot;
                }

                // The final pass catches power levels other than 1 and 2, such as 0.
                for (int i = 0; i < toyboxes.Count; i++)
                {
                    if ((toyboxes[i] as ToyBoxBear).parentSlot != null)
                        return (toyboxes[i] as ToyBoxBear).parentSlot.slot;
                }
            }

            return null;
        }
    }
}
