/*
 * Registers eight HintChipMarkers that share this combination's priority. Each of the four
 * SixAngle maps is paired once with a horizontal swap side and once with a vertical one.
 */
using Match3Engine.Logic.FieldAnalyzing.Common;

namespace Match3Engine.Logic.FieldAnalyzing.Hint.Combination
{
	public class SixAngleHC : HintCombination
	{
		public SixAngleHC(int priority) : base(priority)
		{
			AddMarker(new HintChipMarker(Priority, HintMapper.SixAngle.GetI(), Side.Left));
			AddMarker(new HintChipMarker(Priority, HintMapper.SixAngle.GetII(), Side.Right));
			AddMarker(new HintChipMarker(Priority, HintMapper.SixAngle.GetIII(), Side.Right));
			AddMarker(new HintChipMarker(Priority, HintMapper.SixAngle.GetIV(), Side.Left));
			// The same four maps again, now with Bottom or Top as the swap side.
			AddMarker(new HintChipMarker(Priority, HintMapper.SixAngle.GetI(), Side.Bottom));
			AddMarker(new HintChipMarker(Priority, HintMapper.SixAngle.GetII(), Side.Bottom));
			AddMarker(new HintChipMarker(Priority, HintMapper.SixAngle.GetIII(), Side.Top));
			AddMarker(new HintChipMarker(Priority, HintMapper.SixAngle.GetIV(), Side.Top));
		}
	}
}
