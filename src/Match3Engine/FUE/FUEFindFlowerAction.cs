/*
 * Overrides GetSlot to return the slot of the first cached ColoredItem that has a parentSlot, or
 * null when the cache is missing or none is placed.
 */
namespace Match3Engine.FUE
{
    using System.Collections.Generic;

    public class FUEFindFlowerAction : FUEFindSlotByTypeAction
    {
        protected override Slot GetSlot()
        {
            List<UnityEngine.MonoBehaviour> flowers = FieldAssistant.main.GetCachedItems(typeof(ColoredItem));

            if (flowers != null)
            {
                if (flowers != null)
                {
                    for (int i = 0; i < flowers.Count; i++)
                    {
                        // Entries come from the type-based cache as MonoBehaviour, so each one is
                        // cast to ColoredItem.
                        if ((flowers[i] as ColoredItem).parentSlot != null)
                        {
                            return (flowers[i] as ColoredItem).parentSlot.slot;
                        }
                    }
                }
            }

            return null;
        }
    }
}
