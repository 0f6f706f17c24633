/*
 * Overrides GetSlot to return the slot of the first cached CapChip that has a parentSlot. It
 * returns null when the cache is missing or when no CapChip has a parentSlot.
 */
namespace Match3Engine.FUE
{
    using System.Collections.Generic;
    using UnityEngine;

    public class FUEFindAddMoveAction : FUEFindSlotByTypeAction
    {
        protected override Slot GetSlot()
        {
            List<CapChip> addMoves = FieldAssistant.main.GetCachedItems<CapChip>();

            if (addMoves != null)
            {
                for (int i = 0; i < addMoves.Count; i++)
                {
                    if (addMoves[i].parentSlot != null)
                    {
                        return addMoves[i].parentSlot.slot;
                    }
                }
            }

            return null;
        }
    }
}
