/*
 * Adds a priority to ChipMapMarker so that a map-and-swap-side pattern can serve HintAnalyzer.
 * When Match succeeds at a cell, GetHint wraps that cell's GetChips result in a HintChip;
 * otherwise it returns null.
 */
using Match3Engine.Logic.FieldAnalyzing.Common;
using UnityEngine;

namespace Match3Engine.Logic.FieldAnalyzing.Hint
{
	public class HintChipMarker : ChipMapMarker, IHintMarker
	{ 
		#region IHintMarker implementation

		public int Priority { get; private set; }

		#endregion

		public HintChipMarker(int priority, int[,] map, Side swapSide):base(map, swapSide)
		{
			Priority = priority;
		}
		
		public Hint GetHint(int x, int y, FieldAssistant fieldAssistant)
		{
			Hint result;

			if(Match(x, y, fieldAssistant))
			{
				var hintlist = GetChips(x, y, fieldAssistant);
				result = new HintChip(hintlist);
			}else
				result = null;
			
			return result;
		}
	}
}
