/*
 * Shuffle rule: any cell holding a Bomb whose chip and slot are both swap-unlocked counts as an
 * available move.
 */
using Match3Engine.Extension;
using UnityEngine;

namespace Match3Engine.Logic.FieldAnalyzing.Shuffle.Combination
{
	public class BombSC : IUnshuffleMarker
	{
		public BombSC()
		{
		}

		public bool Match(int x, int y, FieldAssistant fieldAssistant)
		{
			var result = false;

			var bomb = fieldAssistant.GetChip(x, y) as Bomb;
			if(bomb != null) result = bomb.SwapUnlocked() && bomb.parentSlot.slot.SwapUnlocked(); 

			return result;
		}
	}
}
