/*
 * Points the tutorial step at the first slot in allSlots that carries a HoneyAbility, or returns
 * null when no slot does.
 */
using Match3Engine.Abilities;
using UnityEngine;

namespace Match3Engine.FUE
{
    public class FUEFindYogurtAction : FUEFindSlotByTypeAction
    {
        protected override Slot GetSlot()
        { 
            for (int i = 0; i < FieldAssistant.main.allSlots.Count; i++)
            {
                var slot = FieldAssistant.main.allSlots[i];
                if (slot.GetAbility<HoneyAbility>() != null)
                {
                    return slot;
                }
            }

            return null;
        }
    }
}
