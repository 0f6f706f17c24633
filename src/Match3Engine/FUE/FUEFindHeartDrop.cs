/*
 * Overrides GetSlot to return the slot of the first cached HeartDrop whose parentSlot has a slot.
 * It returns null when the cache is missing or none qualifies.
 */
namespace Match3Engine.FUE
{
    using System.Collections.Generic;

    public class FUEFindHeartDrop : FUEFindSlotByTypeAction
    {
        protected override Slot GetSlot()
        {
            List<HeartDrop> hearts = FieldAssistant.main.GetCachedItems<HeartDrop>();

            if (hearts != null)
            {
                for (int i = 0; i < hearts.Count; i++)
                {
                    if (hearts[i].parentSlot.slot != null)
                    {
                        return hearts[i].parentSlot.slot;
                    }
                }
            }

            return null;
        }
    }
}
