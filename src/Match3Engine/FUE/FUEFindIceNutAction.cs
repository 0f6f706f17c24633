/*
 * Overrides GetSlot to return the slot of the first cached AcornChip that carries an
 * IceChestnutAbility and has a parentSlot, or null.
 */
namespace Match3Engine.FUE
{
    using Assets.Scripts.Cutscene;
    using Match3Engine.Abilities;
    using System.Collections.Generic;
    using UnityEngine;

    [NodeGroup("Action")]
    public class FUEFindIceNutAction : FUEFindSlotByTypeAction
    {
        protected override Slot GetSlot()
        {
            List<AcornChip> acorns = FieldAssistant.main.GetCachedItems<AcornChip>();

            if (acorns != null)
            {
                for (int i = 0; i < acorns.Count; i++)
                {
                    // Acorns without an IceChestnutAbility are skipped, even when they sit in a
                    // slot.
                    if (acorns[i].GetAbility<IceChestnutAbility>() != null &&
                        acorns[i].parentSlot != null)
                    {
                        return acorns[i].parentSlot.slot;
                    }
                }
            }

            return null;
        }
    }
}
