/*
 * Shuffle rule from eight Square4 maps, two per swap side, each paired with the side named first
 * in its getter. A cell counts as a move when any map matches. These are the same map and side
 * pairs that SquareHC uses for hints.
 */
using Match3Engine.Logic.FieldAnalyzing.Common;

namespace Match3Engine.Logic.FieldAnalyzing.Shuffle.Combination
{
	public class SquareSC : UnshuffleCombination 
	{
		public SquareSC()
		{
			AddMarker(new UnshuffleChipMarker(HintMapper.Square4.GetDownLeft(),  Side.Bottom));
			AddMarker(new UnshuffleChipMarker(HintMapper.Square4.GetDownRight(), Side.Bottom));
			AddMarker(new UnshuffleChipMarker(HintMapper.Square4.GetLeftDown(),  Side.Left));
			AddMarker(new UnshuffleChipMarker(HintMapper.Square4.GetLeftUp(),	 Side.Left));
			AddMarker(new UnshuffleChipMarker(HintMapper.Square4.GetUpLeft(),    Side.Top));
			AddMarker(new UnshuffleChipMarker(HintMapper.Square4.GetUpRight(),   Side.Top));
			AddMarker(new UnshuffleChipMarker(HintMapper.Square4.GetRightUp(),   Side.Right));
			AddMarker(new UnshuffleChipMarker(HintMapper.Square4.GetRightDown(), Side.Right));
		}
	}
}
