/*
 * Hint rule for a lone SwapRocket. A cell matches when it holds a SwapRocket whose chip and slot
 * both report SwapUnlocked, and GetHint then wraps that rocket in a HintSwapRocket or returns
 * null.
 */
using Match3Engine.Extension;
using UnityEngine;

namespace Match3Engine.Logic.FieldAnalyzing.Hint.Combination
{
	public class SwapRocketHC : IHintMarker
	{
		#region IHintMarker implementation

		public int Priority { get; private set; }

		#endregion

		public SwapRocketHC(int priority)
		{
			Priority = priority;
		}

		public bool Match(int x, int y, FieldAssistant fieldAssistant)
		{
			var result = false;

			var swapRocket = fieldAssistant.GetChip(x, y) as SwapRocket;
			if(swapRocket != null) result = swapRocket.SwapUnlocked() && swapRocket.parentSlot.slot.SwapUnlocked();

			return result;
		}
		
		public Hint GetHint(int x, int y, FieldAssistant fieldAssistant)
		{
			Hint result;

			if(Match(x, y, fieldAssistant))
			{
				// Match has just confirmed that the chip is a SwapRocket, so a direct cast is used
				// here.
				var swapRocket = (SwapRocket)fieldAssistant.GetChip(x, y);
				result = new HintSwapRocket(swapRocket);
			}else
				result = null;
			
			return result;
		}
	}
}
