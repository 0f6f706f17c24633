/*
 * Points the tutorial step at the first cached PlateFruits item that sits in a slot, so the
 * inherited PlayAction masks and annotates that slot.
 */
using UnityEngine;

namespace Match3Engine.FUE
{
    public class FUEFindPlateFruitsAction : FUEFindSlotByTypeAction
    {
        protected override Slot GetSlot()
        {
            var plates = FieldAssistant.main.GetCachedItems<PlateFruits>();
            // A null cache, or no plate with a parent slot, gives null.
            if (plates != null)
            {
                for (int i = 0; i < plates.Count; i++)
                {
                    if (plates[i].parentSlot != null)
                        return plates[i].parentSlot.slot;
                }
            }

            return null;
        }
    }
}
