/*
 * Overrides GetSlot to return the slot of the first cached IceMushroom that has a parentSlot. It
 * returns null when the cache is missing or when none has a parentSlot.
 */
namespace Match3Engine.FUE
{
    using System.Collections.Generic;

    public class FUEFindIceMushroomAction : FUEFindSlotByTypeAction
    {
        protected override Slot GetSlot()
        {
            List<IceMushroom> iceMushrooms = FieldAssistant.main.GetCachedItems<IceMushroom>();

            if (iceMushrooms != null)
            {
                for (int i = 0; i < iceMushrooms.Count; i++)
                {
                    if (iceMushrooms[i].parentSlot != null)
                    {
                        return iceMushrooms[i].parentSlot.slot;
                    }
                }
            }

            return null;
        }
    }
}
