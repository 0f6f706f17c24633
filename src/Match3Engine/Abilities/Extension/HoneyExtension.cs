/*
 * Slot extension that asks the HoneyAbility on each neighbouring slot to update its border.
 */
using UnityEngine;

namespace Match3Engine.Abilities.Extension
{
    public static class HoneyExtension
    {
        public static void UpdateNearHoney(this Slot abilitySlot)
        {
            if (abilitySlot != null)
            {
                // Walks every Side value; a null slot, a missing neighbour, or a neighbour without
                // honey is skipped.
                var sides = System.Enum.GetValues(typeof(Side));
                for (int i = 0; i < sides.Length; i++)
                {
                    var side = (Side)sides.GetValue(i);
                    var cachedSlot = abilitySlot[side];
                    if (cachedSlot != null)
                    {
                        var abilityValue = cachedSlot.GetAbility<HoneyAbility>();
                        if (abilityValue != null)
                        {
                            abilityValue.UpdateBorder();
                        }
                    }
                }
            }
        }
    }
}
