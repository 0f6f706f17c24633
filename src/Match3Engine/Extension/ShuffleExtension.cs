/*
 * Extension methods saying whether a chip or a slot may be shuffled; each is simply the negation
 * of its LockShuffle flag.
 */
using static Match3Engine.Core.Ability.Interact;
using Match3Engine.Extension;

namespace Match3Engine.Extension
{
    public static  class ShuffleExtension
    {
        public static bool ShuffleUnlocked(this Chip chip)
        {
            return !chip.LockShuffle;
        }

        public static bool ShuffleUnlocked(this Slot slot)
        {
            return !slot.LockShuffle;
        }
    }
}
