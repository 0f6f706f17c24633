/*
 * Overrides GetSlot to return the slot of the first cached ColoredUmbrella that has a parentSlot.
 * It returns null when the cache is missing or no umbrella has a parentSlot.
 */
namespace Match3Engine.FUE
{
    using System.Collections.Generic;

    public class FUEFindColoredUmbrellaAction : FUEFindSlotByTypeAction
    {
        protected override Slot GetSlot()
        {
            List<ColoredUmbrella> umbrellas = FieldAssistant.main.GetCachedItems<ColoredUmbrella>();

            if (umbrellas != null)
            {
                for (int i = 0; i < umbrellas.Count; i++)
                {
                    if (umbrellas[i].parentSlot != null)
                    {
                        return umbrellas[i].parentSlot.slot;
                    }
                }
            }

            return null;
        }
    }
}
