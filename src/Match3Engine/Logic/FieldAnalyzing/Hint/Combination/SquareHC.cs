/*
 * Registers eight HintChipMarkers at one priority, one per Square4 map and two for each swap side.
 * In every pair the Side passed matches the direction named first in the getter, so GetLeftDown
 * goes with Left and GetUpRight goes with Top.
 */
using Match3Engine.Logic.FieldAnalyzing.Common;

namespace Match3Engine.Logic.FieldAnalyzing.Hint.Combination
{
	public class SquareHC : HintCombination
	{
		public SquareHC(int priority) : base(priority)
		{
			AddMarker(new HintChipMarker(Priority, HintMapper.Square4.GetDownLeft(), Side.Bottom));
			AddMarker(new HintChipMarker(Priority, HintMapper.Square4.GetDownRight(), Side.Bottom));
			AddMarker(new HintChipMarker(Priority, HintMapper.Square4.GetLeftDown(), Side.Left));
			AddMarker(new HintChipMarker(Priority, HintMapper.Square4.GetLeftUp(),	Side.Left));
			AddMarker(new HintChipMarker(Priority, HintMapper.Square4.GetUpLeft(), Side.Top));
			AddMarker(new HintChipMarker(Priority, HintMapper.Square4.GetUpRight(), Side.Top));
			AddMarker(new HintChipMarker(Priority, HintMapper.Square4.GetRightUp(), Side.Right));
			AddMarker(new HintChipMarker(Priority, HintMapper.Square4.GetRightDown(), Side.Right));
		}
	}
}
