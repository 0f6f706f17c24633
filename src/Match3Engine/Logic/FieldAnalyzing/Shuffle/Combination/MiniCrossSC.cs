/*
 * Shuffle rule built from four MiniCross maps, one per swap side; a cell counts as a move when any
 * of them matches.
 */
using Match3Engine.Logic.FieldAnalyzing.Common;

namespace Match3Engine.Logic.FieldAnalyzing.Shuffle.Combination
{
	public class MiniCrossSC : UnshuffleCombination
	{
		public MiniCrossSC()
		{
			AddMarker(new UnshuffleChipMarker(HintMapper.MiniCross.GetDown(),  Side.Bottom));
			AddMarker(new UnshuffleChipMarker(HintMapper.MiniCross.GetLeft(),  Side.Left));
			AddMarker(new UnshuffleChipMarker(HintMapper.MiniCross.GetRight(), Side.Right));
			AddMarker(new UnshuffleChipMarker(HintMapper.MiniCross.GetUp(),    Side.Top));
		}
	}
}
