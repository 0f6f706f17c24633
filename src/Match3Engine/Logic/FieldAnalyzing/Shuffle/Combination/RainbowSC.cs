/*
 * Shuffle rule: a swap-unlocked rainbow chip in a swap-unlocked slot counts as a move when Swapped
 * finds a neighbour to swap with.
 */
using Match3Engine.Extension;
using UnityEngine;

namespace Match3Engine.Logic.FieldAnalyzing.Shuffle.Combination
{
	public class RainbowSC : IUnshuffleMarker
	{
		public RainbowSC()
		{
		}

		public bool Match(int x, int y, FieldAssistant fieldAssistant)
		{
			var result = false;

			var rainbow = fieldAssistant.GetChip(x, y);
			if(rainbow != null && rainbow.powerup == Chip.PowerupType.Rainbow)
			{
				result = rainbow.SwapUnlocked() && rainbow.parentSlot.slot.SwapUnlocked() && Swapped(rainbow);
			}
		
			return result;
		}
		
		/// <summary>
		/// Scans Utils.straightSides in order. A side qualifies when its slot exists, is
		/// swap-unlocked, has no wall between it and the rainbow, and holds a swap-unlocked
		/// matchable chip. The first side that qualifies ends the loop.
		/// </summary>
		private bool Swapped(Chip rainbow)
		{
			bool match = false;
			var sides = Utils.straightSides;
			
			for(int i = 0; i < sides.Length && !match; i++)
			{
				var slot = rainbow.parentSlot.slot[sides[i]];
				
				if(slot != null && slot.SwapUnlocked() && !rainbow.parentSlot.slot.HasWall(sides[i]))
				{
					var chip = slot.GetChip();
					match = chip != null && chip.SwapUnlocked() && chip.IsMatcheble();
				}
			}

			return match;
		}
	}
}
