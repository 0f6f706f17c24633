/*
 * Shuffle rule that also serves as the base of TwoRainbowHC. A swap-unlocked rainbow in a
 * swap-unlocked slot matches when MatchSide finds a second rainbow next to it.
 */
using Match3Engine.Extension;
using UnityEngine;

namespace Match3Engine.Logic.FieldAnalyzing.Shuffle.Combination
{
	public class TwoRainbowSC : IUnshuffleMarker
	{
		public TwoRainbowSC()
		{
		}

		public bool Match(int x, int y, FieldAssistant fieldAssistant)
		{
			var result = false;

			var rainbow = fieldAssistant.GetChip(x, y);
			if(rainbow != null && rainbow.powerup == Chip.PowerupType.Rainbow)
			{
				result = rainbow.SwapUnlocked() && rainbow.parentSlot.slot.SwapUnlocked() && MatchSide(rainbow);
			}
		
			return result;
		}
		
		/// <summary>
		/// Checks Utils.straightSides in order. A side counts only if its slot exists, is
		/// swap-unlocked, is not walled off from the centre, and holds a swap-unlocked rainbow.
		/// </summary>
		private bool MatchSide(Chip rainbow)
		{
			bool match = false;
			var sides = Utils.straightSides;
			
			for(int i = 0; i < sides.Length && !match; i++)
			{
				var slot = rainbow.parentSlot.slot[sides[i]];
				
				if(slot != null && slot.SwapUnlocked() && !rainbow.parentSlot.slot.HasWall(sides[i]))
				{
					var chip = slot.GetChip();
					match = chip != null && chip.SwapUnlocked() && chip.powerup == Chip.PowerupType.Rainbow;
				}
			}
			
			return match;
		}
	}
}
