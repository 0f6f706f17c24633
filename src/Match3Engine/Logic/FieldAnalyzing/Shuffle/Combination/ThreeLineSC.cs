/*
 * Shuffle rule from the twelve ThreeLine maps, six horizontal and six vertical. Each map is paired
 * with the side named last in its getter, as in ThreeLineHC. A cell counts as a move when any map
 * matches.
 */
using Match3Engine.Logic.FieldAnalyzing.Common;

namespace Match3Engine.Logic.FieldAnalyzing.Shuffle.Combination
{
	public class ThreeLineSC : UnshuffleCombination
	{
		public ThreeLineSC()
		{
			// Horizontal group: Left and Right pair with their own sides, and the Down and Up
			// variants pair with Bottom and Top.
			AddMarker(new UnshuffleChipMarker(HintMapper.ThreeLine.Horizontal.GetLeft(),  Side.Left));
			AddMarker(new UnshuffleChipMarker(HintMapper.ThreeLine.Horizontal.GetLeftDown(),  Side.Bottom));
			AddMarker(new UnshuffleChipMarker(HintMapper.ThreeLine.Horizontal.GetLeftUp(),  Side.Top));
			AddMarker(new UnshuffleChipMarker(HintMapper.ThreeLine.Horizontal.GetRight(), Side.Right));
			AddMarker(new UnshuffleChipMarker(HintMapper.ThreeLine.Horizontal.GetRightDown(), Side.Bottom));
			AddMarker(new UnshuffleChipMarker(HintMapper.ThreeLine.Horizontal.GetRightUp(), Side.Top));
			
			// Vertical group: Down and Up pair with Bottom and Top, and the Left and Right
			// variants pair with Left and Right.
			AddMarker(new UnshuffleChipMarker(HintMapper.ThreeLine.Vertical.GetDown(),  Side.Bottom));
			AddMarker(new UnshuffleChipMarker(HintMapper.ThreeLine.Vertical.GetDownLeft(),  Side.Left));
			AddMarker(new UnshuffleChipMarker(HintMapper.ThreeLine.Vertical.GetDownRight(), Side.Right));
			AddMarker(new UnshuffleChipMarker(HintMapper.ThreeLine.Vertical.GetUp(), Side.Top));
			AddMarker(new UnshuffleChipMarker(HintMapper.ThreeLine.Vertical.GetUpLeft(),  Side.Left));
			AddMarker(new UnshuffleChipMarker(HintMapper.ThreeLine.Vertical.GetUpRight(), Side.Right));
		}
	}
}
