/*
 * Overrides GetSlot to return the slot of the first cached Flowerbed that has one, or null when
 * there is none.
 */
namespace Match3Engine.FUE
{
    using System.Collections.Generic;

    public class FUEFindFlowerbedAction : FUEFindSlotByTypeAction
    {
        protected override Slot GetSlot()
        {
            List<Flowerbed> flowerbed = FieldAssistant.main.GetCachedItems<Flowerbed>();

            if (flowerbed != null && flowerbed.Count > 0)
            {
                for (int i = 0; i < flowerbed.Count; i++)
                {
                    // A Flowerbed holds its slot directly rather than through a parentSlot.
                    if (flowerbed[i].slot != null)
                    {
                        return flowerbed[i].slot;
                    }
                }
            }

            return null;
        }
    }
}
