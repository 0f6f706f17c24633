/*
 * Overrides GetSlot to return the slot of the first cached SpecialSlotGenerationAbility, or null
 * when none is cached or none has a slot.
 */
namespace Match3Engine.FUE
{
    using Assets.Scripts.Cutscene;
    using Match3Engine.Abilities;
    using System.Collections.Generic;

    public class FUEFindGeneratorAction : FUEFindSlotByTypeAction
    {
        protected override Slot GetSlot()
        {
            List<UnityEngine.MonoBehaviour> generators = FieldAssistant.main.GetCachedItems(typeof(SpecialSlotGenerationAbility));

            if (generators != null && generators.Count > 0)
            {
                for (int i = 0; i < generators.Count; i++)
                {
                    // The cached entries are abilities, not chips, so the slot is read from
                    // MySlot.
                    if ((generators[i] as SpecialSlotGenerationAbility).MySlot != null)
                    {
                        return (generators[i] as SpecialSlotGenerationAbility).MySlot;
                    }
                }
            }

            return null;
        }
    }
}
