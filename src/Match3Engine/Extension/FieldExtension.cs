/*
 * Extension methods on FieldAssistant that look up cached rainbow chips and bombs, either to test
 * whether any exist or to append the ones ready to activate to a caller's list. Both collectors
 * use the same filter, so calling them in turn builds one combined list.
 */
using Match3Engine.Abilities;

namespace Match3Engine.Extension
{
    public static class FieldExtension
    {
        /// <summary>
        /// True when the cache holds at least one item of either type; the bomb check runs only if
        /// no rainbow is found.
        /// </summary>
        public static bool PowerupsOnField(this FieldAssistant assistant)
        {
            return
                assistant.HasCachedItems(typeof(RainbowChip)) || 
                assistant.HasCachedItems(typeof(Bomb));
        }

        /// <summary>
        /// Appends without clearing, so earlier entries stay and a second call adds each eligible
        /// chip again. Reads from FieldAssistant.main, not the assistant argument.
        /// </summary>
        public static void SetRainbowsForActivate(this FieldAssistant assistant, ref System.Collections.Generic.List<Chip> result)
        {
            var rainbows = FieldAssistant.main.GetCachedItems(typeof(RainbowChip));

            if (rainbows != null && 0 < rainbows.Count)
            {
                Chip chip;
                Slot slot;

                for (int i = 0; i < rainbows.Count; i++)
                {
                    chip = (RainbowChip)rainbows[i];
                  
                    // Chips without a parent slot are skipped, so the slot lookup never runs on
                    // null.
                    if (chip.parentSlot != null)
                    {
                        slot = chip.parentSlot.slot;
                        // A chip qualifies only if its slot has no block and no honey or block
                        // ability, and the chip itself has no abilities.
                        if (
                            slot.GetBlock() == null &&
                            slot.GetAbility<HoneyAbility>() == null &&
                            slot.GetAbility<BlockAbility>() == null
                            && chip.EmptyAbilityList)
                        {
                            result.Add(chip);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same filter and append rules as SetRainbowsForActivate, applied to cached bombs.
        /// </summary>
        public static void SetBombsForActivate(this FieldAssistant assistant, ref System.Collections.Generic.List<Chip> result)
        {
            var bombs = FieldAssistant.main.GetCachedItems(typeof(Bomb));

            if (bombs != null && 0 < bombs.Count)
            {
                Chip chip;
                Slot slot;

                for (int i = 0; i < bombs.Count; i++)
                {
                    chip = (Bomb)bombs[i];

                    if (chip.parentSlot != null)
                    {
                        slot = chip.parentSlot.slot;
                        if (
                            slot.GetBlock() == null &&
                            slot.GetAbility<HoneyAbility>() == null &&
                            slot.GetAbility<BlockAbility>() == null
                            && chip.EmptyAbilityList)
                        {
                            result.Add(chip);
                        }
                    }
                }
            }
        }
    }
}
