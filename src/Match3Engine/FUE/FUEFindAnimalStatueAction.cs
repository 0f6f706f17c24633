/*
 * Overrides GetSlot to return the slot of a placed StatueChip, preferring the one with the highest
 * HP.
 */
namespace Match3Engine.FUE
{
    using System.Collections.Generic;

    public class FUEFindAnimalStatueAction : FUEFindSlotByTypeAction
    {
        protected override Slot GetSlot()
        {
            List<UnityEngine.MonoBehaviour> statues = FieldAssistant.main.GetCachedItems(typeof(StatueChip));

            if (statues != null)
            {
                // HP is tried from 4 down to 1, so statues with HP 2 and 3 yield the HP 3 one. A
                // statue whose HP is outside 1 to 4 is never picked.
                for (int i = 4; i > 0; i--)
                {
                    for (int j = 0; j < statues.Count; j++)
                        if ((statues[j] as StatueChip).parentSlot != null &&
                            (statues[j] as StatueChip).GetHP == i)
                        {
                            return (statues[j] as StatueChip).parentSlot.slot;
                        }
                }
            }

            return null;
        }
    }
}
