/*
 * Overrides GetSlot to return the slot of the first cached Lawnmower that has a parentSlot. A
 * missing cache or no placed mower gives null.
 */
namespace Match3Engine.FUE
{
    using System.Collections.Generic;

    public class FUEFindLawnmoverAction : FUEFindSlotByTypeAction
    {
        protected override Slot GetSlot()
        {
            List<Lawnmower> lawnmowers = FieldAssistant.main.GetCachedItems<Lawnmower>();

            if (lawnmowers != null)
            {
                for (int i = 0; i < lawnmowers.Count; i++)
                {
                    if (lawnmowers[i].parentSlot != null)
                    {
                        return lawnmowers[i].parentSlot.slot;
                    }
                }
            }

            return null;
        }
    }
}
