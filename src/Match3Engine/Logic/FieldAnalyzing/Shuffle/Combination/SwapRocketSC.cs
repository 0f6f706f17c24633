/*
 * Shuffle rule: a SwapRocket whose chip and slot are both swap-unlocked counts as a move by
 * itself, with no neighbour check.
 */
using Match3Engine.Extension;
using UnityEngine;

namespace Match3Engine.Logic.FieldAnalyzing.Shuffle.Combination
{
	public class SwapRocketSC : IUnshuffleMarker
	{
		public SwapRocketSC()
		{
		}

		public bool Match(int x, int y, FieldAssistant fieldAssistant)
		{
			var result = false;

			var swapRocket = fieldAssistant.GetChip(x, y) as SwapRocket;
			if(swapRocket != null) result = swapRocket.SwapUnlocked() && swapRocket.parentSlot.slot.SwapUnlocked(); 

			return result;
		}
	}
}
