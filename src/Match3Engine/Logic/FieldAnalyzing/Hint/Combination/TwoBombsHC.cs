/*
 * Hint rule for two adjacent bombs. A cell matches when its Bomb and slot are swap-unlocked and
 * GetTargetBomb finds a neighbouring bomb, and GetHint then pairs the two in a HintTwoBomb. Match
 * and GetHint both run GetTargetBomb, and on an unchanged field the scan returns the same
 * neighbour both times.
 */
using Match3Engine.Extension;
using UnityEngine;

namespace Match3Engine.Logic.FieldAnalyzing.Hint.Combination
{
	public class TwoBombsHC : IHintMarker
	{
		#region IHintMarker implementation

		public int Priority { get; private set; }

		#endregion

		public TwoBombsHC(int priority)
		{
			Priority = priority;
		}

		public bool Match(int x, int y, FieldAssistant fieldAssistant)
		{
			var result = false;

			var bomb = fieldAssistant.GetChip(x, y) as Bomb;
			if(bomb != null) result = bomb.SwapUnlocked() && bomb.parentSlot.slot.SwapUnlocked() && GetTargetBomb(bomb.parentSlot.slot) != null;

			return result;
		}
		
		public Hint GetHint(int x, int y, FieldAssistant fieldAssistant)
		{
			Hint result;

			if(Match(x, y, fieldAssistant))
			{
				
				var centerBomb = (Bomb)fieldAssistant.GetChip(x, y);
				var targetBomb = GetTargetBomb(centerBomb.parentSlot.slot);
				
				result = new HintTwoBomb(centerBomb, targetBomb);
			}else
				result = null;

			return result;
		}

		/// <summary>
		/// Walks Utils.straightSides in order and returns the first neighbouring Bomb that
		/// qualifies. Its slot must exist, be swap-unlocked and have no wall on that side of the
		/// centre slot, and the chip itself must be swap-unlocked. Returns null if no side
		/// qualifies.
		/// </summary>
		private Bomb GetTargetBomb(Slot centerSlot)
		{
			bool match = false;
			var sides = Utils.straightSides;
			Bomb result = null;

			for(int i = 0; i < sides.Length && !match; i++)
			{
				var targetSlot = centerSlot[sides[i]];

				if(targetSlot != null && targetSlot.SwapUnlocked() && !centerSlot.HasWall(sides[i]))
				{
					var chip = targetSlot.GetChip();

					if(chip != null && chip.SwapUnlocked() && chip as Bomb)
					{
						result = (Bomb)chip;
						// Sets match to true, which ends the loop on the first hit.
						match = !match;
					}
				}
			}

			return result;
		}
	}
}
