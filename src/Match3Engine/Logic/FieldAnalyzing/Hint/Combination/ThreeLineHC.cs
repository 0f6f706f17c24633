/*
 * Registers twelve HintChipMarkers at one priority for the ThreeLine maps, six horizontal and six
 * vertical. Each map is paired with the side named last in its getter, so GetLeftDown goes with
 * Bottom and GetUpRight goes with Right.
 */
using Match3Engine.Logic.FieldAnalyzing.Common;

namespace Match3Engine.Logic.FieldAnalyzing.Hint.Combination
{
	public class ThreeLineHC : HintCombination
	{
		public ThreeLineHC(int priority) : base(priority)
		{
			// Horizontal group: Left and Right pair with their own sides, and the Down and Up
			// variants pair with Bottom and Top.
			AddMarker(new HintChipMarker(Priority, HintMapper.ThreeLine.Horizontal.GetLeft(), Side.Left));
			AddMarker(new HintChipMarker(Priority, HintMapper.ThreeLine.Horizontal.GetLeftDown(), Side.Bottom));
			AddMarker(new HintChipMarker(Priority, HintMapper.ThreeLine.Horizontal.GetLeftUp(), Side.Top));
			AddMarker(new HintChipMarker(Priority, HintMapper.ThreeLine.Horizontal.GetRight(), Side.Right));
			AddMarker(new HintChipMarker(Priority, HintMapper.ThreeLine.Horizontal.GetRightDown(), Side.Bottom));
			AddMarker(new HintChipMarker(Priority, HintMapper.ThreeLine.Horizontal.GetRightUp(), Side.Top));
			
			// Vertical group: Down and Up pair with Bottom and Top, and the Left and Right
			// variants pair with Left and Right.
			AddMarker(new HintChipMarker(Priority, HintMapper.ThreeLine.Vertical.GetDown(), Side.Bottom));
			AddMarker(new HintChipMarker(Priority, HintMapper.ThreeLine.Vertical.GetDownLeft(), Side.Left));
			AddMarker(new HintChipMarker(Priority, HintMapper.ThreeLine.Vertical.GetDownRight(), Side.Right));
			AddMarker(new HintChipMarker(Priority, HintMapper.ThreeLine.Vertical.GetUp(), Side.Top));
			AddMarker(new HintChipMarker(Priority, HintMapper.ThreeLine.Vertical.GetUpLeft(), Side.Left));
			AddMarker(new HintChipMarker(Priority, HintMapper.ThreeLine.Vertical.GetUpRight(), Side.Right));
		}
	}
}
