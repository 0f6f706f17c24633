/*
 * Highlights, as a tutorial step, the slot of the first chip on the field that carries a
 * LockAbility, using the inherited mask-and-popup flow of FUEFindSlotByTypeAction.
 */
using Assets.Scripts.Cutscene;
using DG.Tweening;
using Match3Engine.Abilities;
using UnityEngine;

namespace Match3Engine.FUE
{
    [NodeGroup("Action")]
    public class FUEFindLockAbilityAction : FUEFindSlotByTypeAction
    {
        protected override Slot GetSlot()
        {
            for (int i = 0; i < FieldAssistant.main.allChips.Count; i++)
            {
                Chip chip = FieldAssistant.main.allChips[i];
                // Chips that have the ability but no parent slot are skipped; null is returned
                // when none qualifies.
                if (chip.GetAbility<LockAbility>() != null && chip.parentSlot != null)
                {
                    return chip.parentSlot.slot;
                }
            }

            return null;
        }
    }
}
