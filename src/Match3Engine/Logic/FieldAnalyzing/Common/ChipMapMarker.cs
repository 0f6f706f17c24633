/*
 * Tests whether swapping a cell with its neighbour on SwapSide can complete a pattern described by
 * an offset map, such as those from HintMapper. Match first checks that the swap itself is
 * allowed. It then requires every offset cell around the centre to hold matchable chips of a
 * single id. GetChips returns the chips at those offsets in map order.
 */
using System.Collections.Generic;
using Match3Engine.Extension;

namespace Match3Engine.Logic.FieldAnalyzing.Common
{
    public class ChipMapMarker : IMarker
    {
        #region Properties
        public Side SwapSide { get; private set; }
        #endregion

        #region Fields
        /// <summary>
        /// Row i is an (x, y) offset from the centre cell; Map.GetLength(0) is the number of
        /// offsets.
        /// </summary>
        public readonly int[,] Map;
        #endregion

        #region ChipMapMarker methods
        public ChipMapMarker(int[,] map, Side swapSide)
        {
            Map = map;
            SwapSide = swapSide;
        }


        public bool Match(int x, int y, FieldAssistant fieldAssistant)
        {
            bool result = false;

            Slot centerSlot = fieldAssistant.GetSlot(x, y);
            if (null != centerSlot &&
                SideSwapUnlocked(SwapSide, centerSlot))
            {
                Chip centerChip = centerSlot.GetChip();

                if (null != centerChip)
                {
                    // A centre chip that exists but cannot be swapped makes Match false; an empty
                    // centre is still checked, with no colour ignored.
                    if (centerChip.SwapUnlocked())
                    {
                        // color mode
                        if (centerChip.IsMatcheble())
                        {
                            // Passing the centre chip's id makes the pattern fail when its colour
                            // equals the centre's.
                            result = CheckMap(x, y, fieldAssistant, centerChip.id);
                        }
                        // not color mode
                        else
                        {
                            result = CheckMap(x, y, fieldAssistant, -1);
                        }
                    }
                }
                // not color mode
                else
                {
                    result = CheckMap(x, y, fieldAssistant, -1);
                }
            }
            return result;
        }


        public List<Chip> GetChips(int x, int y, FieldAssistant fieldAssistant)
        {
            List<Chip> result = new List<Chip>();

            int length = Map.GetLength(0);
            for (int i = 0; i < length; i++)
            {
                result.Add(fieldAssistant.GetChip(x + Map[i, 0], y + Map[i, 1]));
            }

            return result;
        }


        private bool CheckMap(int x, int y, FieldAssistant fieldAssistant, int ignoreColor)
        {
            bool result;
            Chip chipA, chipB;
            int length = Map.GetLength(0);
            // An empty map starts as failed, so CheckMap returns false; a one-row map skips the
            // loop and returns true.
            result = length <= 0;

            for (int i = 1; i < length && !result; i++)
            {
                chipA = fieldAssistant.GetChip(x + Map[i - 1, 0], y + Map[i - 1, 1]);
                chipB = fieldAssistant.GetChip(x + Map[i, 0], y + Map[i, 1]);
                if (null != chipA && chipA.IsMatcheble() &&
                    null != chipB && chipB.IsMatcheble())
                {
                    // result is a failure flag. With offsets holding ids 2, 2, 2 and ignoreColor
                    // 5, it stays false and CheckMap returns true. Ids 2, 2, 3, or ignoreColor 2,
                    // set it and stop the loop. Comparing neighbouring rows is enough because
                    // equality carries along the chain.
                    result = chipA.id == ignoreColor || chipA.id != chipB.id;
                }
                else
                {
                    result = true;
                }
            }
            return !result;
        }


        private bool SideSwapUnlocked(Side side, Slot centerSlot)
        {
            bool result;
            // Needs a neighbour slot on that side, both slots swap-unlocked, no wall toward it,
            // and either no chip there or a swap-unlocked one.
            Slot targetSlot = centerSlot[side];
            if (null != targetSlot)
            {
                // не холодная ячейка и не бежевая
                if (centerSlot.SwapUnlocked() &&
                    targetSlot.SwapUnlocked() &&
                    false == centerSlot.HasWall(SwapSide))
                {
                    Chip chip = targetSlot.GetChip();
                    // выбранная ячейка 
                    result = null == chip || chip.SwapUnlocked(); // не холодные
                }
                else
                {
                    result = false;
                }
            }
            else
            {
                result = false;
            }
            return result;
        }
        #endregion
    }
}
