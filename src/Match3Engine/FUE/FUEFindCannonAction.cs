/*
 * Overrides GetSlot to return the slot of the first cached ChipShooter that has a parentSlot. A
 * missing cache or no placed shooter gives null.
 */
namespace Match3Engine.FUE
{
    using System.Collections.Generic;
    using UnityEngine;

    public class FUEFindCannonAction : FUEFindSlotByTypeAction
    {
        protected override Slot GetSlot()
        {
            List<UnityEngine.MonoBehaviour> cannons = FieldAssistant.main.GetCachedItems(typeof(ChipShooter));
            if (cannons != null)
            {
                for (int i = 0; i < cannons.Count; i++)
                {
                    // The type-based cache yields MonoBehaviour entries, so each one is cast to
                    // ChipShooter before it is checked.
                    if ((cannons[i] as ChipShooter).parentSlot != null)
                    {
                        return (cannons[i] as ChipShooter).parentSlot.slot;
                    }
                }
            }

            return null;
        }
    }
}
