/*
 * Points the tutorial step at a toy box using three passes over the cached ToyBox items. The first
 * pass prefers PowerLevel 2, the second PowerLevel 1, and the third accepts any box placed in a
 * slot.
 */
using UnityEngine;

namespace Match3Engine.FUE
{
    public class FUEFindToyBoxAction : FUEFindSlotByTypeAction
    {
        protected override Slot GetSlot()
        { 
            var toyboxes = FieldAssistant.main.GetCachedItems(typeof(ToyBox));
            // With power levels [0, 1, 2] the third box is picked, [0, 1] picks the second, and
            // [0] picks the first. An empty or null cache returns null.
            if (toyboxes != null && toyboxes.Count > 0)
            {
                for (int i = 0; i < toyboxes.Count; i++)
                {
                    if ((toyboxes[i] as ToyBox).PowerLevel == 2 && (toyboxes[i] as ToyBox).parentSlot != null)
                        return (toyboxes[i] as ToyBox).parentSlot.slot;
                }
                
                for (int i = 0; i < toyboxes.Count; i++)
                {
                    if ((toyboxes[i] as ToyBox).PowerLevel == 1 && (toyboxes[i] as ToyBox).parentSlot != null)
                        return (toyboxes[i] as ToyBox).parentSlot.slot;
                }

                for (int i = 0; i < toyboxes.Count; i++)
                {
                    // This last pass accepts any remaining power level, such as 0.
                    if ((toyboxes[i] as ToyBox).parentSlot != null)
                        return (toyboxes[i] as ToyBox).parentSlot.slot;
                }
            }

            return null;
        }
    }
}
