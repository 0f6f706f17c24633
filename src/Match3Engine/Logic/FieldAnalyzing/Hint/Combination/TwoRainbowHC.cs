/*
 * Hint rule for two adjacent rainbow chips. Match is inherited from TwoRainbowSC, and GetHint
 * pairs the central rainbow with its neighbour in a HintTwoRainbow or returns null.
 */
using Match3Engine.Extension;
using Match3Engine.Logic.FieldAnalyzing.Shuffle.Combination;
using UnityEngine;

namespace Match3Engine.Logic.FieldAnalyzing.Hint.Combination
{
	public class TwoRainbowHC : TwoRainbowSC, IHintMarker
	{
		#region IHintMarker implementation

		public int Priority { get; private set; }

		#endregion

		public TwoRainbowHC(int priority)
		{
			Priority = priority;
		}

		public Hint GetHint(int x, int y, FieldAssistant fieldAssistant)
		{
			Hint result;

			if(Match(x, y, fieldAssistant))
			{
				var field = fieldAssistant;

				var centralRainbow   = field.GetChip(x, y);
				var neighbourRainbow = GetSideRainbow(centralRainbow);

				result = new HintTwoRainbow(centralRainbow, neighbourRainbow);
			}else
				result = null;
			
			return result;
		}
		
		/// <summary>
		/// Repeats the side scan of TwoRainbowSC.MatchSide with the same order and tests. Because
		/// GetHint calls it only after Match succeeded, the loop stops on that same neighbouring
		/// rainbow.
		/// </summary>
		private Chip GetSideRainbow(Chip rainbow)
		{
			bool match = false;
			var sides = Utils.straightSides;
			Slot slot;
			Chip chip = null;
			for(int i = 0; i < sides.Length && !match; i++)
			{
				slot = rainbow.parentSlot.slot[sides[i]];
				
				if(slot != null && slot.SwapUnlocked() && !rainbow.parentSlot.slot.HasWall(sides[i]))
				{
					chip = slot.GetChip();
					if(chip != null && chip.SwapUnlocked() && chip.powerup == Chip.PowerupType.Rainbow)
					{
						// Ends the loop while chip still holds the rainbow that was found.
						match = !match;
					}
				}
			}
			
			return chip;
		}
	}
}
