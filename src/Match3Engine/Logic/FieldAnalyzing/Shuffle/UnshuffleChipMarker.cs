/*
 * Exposes ChipMapMarker as an IUnshuffleMarker without adding any behaviour; the shuffle
 * combinations are built from it.
 */
using Match3Engine.Logic.FieldAnalyzing.Common;

namespace Match3Engine.Logic.FieldAnalyzing.Shuffle
{
	public class UnshuffleChipMarker : ChipMapMarker, IUnshuffleMarker
	{         
		public UnshuffleChipMarker(int[,] map, Side swapSide):base(map, swapSide)
		{
		}
	}
}
