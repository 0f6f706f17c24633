/*
 * Points the tutorial step at the first slot in allSlots whose block is a Stone.
 */
using Assets.Scripts.Cutscene;
using DG.Tweening;
using UnityEngine;

namespace Match3Engine.FUE
{
    [NodeGroup("Action")]
    public class FUEFindStoneAction : FUEFindSlotByTypeAction
    {
        protected override Slot GetSlot()
        {
            for (int i = 0; i < FieldAssistant.main.allSlots.Count; i++)
            {
                var slot = FieldAssistant.main.allSlots[i];
                // Slots with no block or another block type are skipped; null is returned if none
                // matches.
                if (slot.GetBlock() != null && slot.GetBlock() is Stone)
                {
                    return slot;
                }
            }

            return null;
        }
    }
}
