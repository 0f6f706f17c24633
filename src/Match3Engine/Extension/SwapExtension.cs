/*
 * Extension methods saying whether a chip, a slot or an ability may take part in a swap.
 */
using Match3Engine.Core.Ability;
using static Match3Engine.Core.Ability.Interact;
using Match3Engine.Extension;

namespace Match3Engine.Extension
{
    public static  class SwapExtension
    {
        public static bool SwapUnlocked(this Chip chip)
        {
            // A chip can swap only if it is not destroying, swapping, moving, swap-locked, in its
            // swap animation or collapsing into a power-up.
            return !chip.IsDestroing && 
                   !chip.swappingState && 
                   !chip.move &&
                    !chip.LockSwap && 
                   !chip.swappingAnim && !chip.collapseToPowerup;
        }

        /// <summary>
        /// Checks run from the slot's own flags (locked, LockSwap, waitChip) to the session-wide
        /// lock query, which is reached only when all three allow the swap.
        /// </summary>
        public static bool SwapUnlocked(this Slot slot)
        {
            if (slot.locked)
                return false;

            if (slot.LockSwap)
                return false;

            if (slot.waitChip)
                return false;
            
            if (SessionAssistant.IsSlotLocked(slot, false))
                return false;
            
            return true;
        }

        public static bool SwapUnlocked(this IAbility ability)
        {
            return !ability.LockSwap;
        }
    }
}
