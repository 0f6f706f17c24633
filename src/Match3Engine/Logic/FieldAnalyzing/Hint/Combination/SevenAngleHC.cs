/*
 * Registers the four SevenAngle maps, one per swap side, as hint markers carrying this
 * combination's priority; GetHint tries Down, Left, Right and Up in that order.
 */
using Match3Engine.Logic.FieldAnalyzing.Common;

namespace Match3Engine.Logic.FieldAnalyzing.Hint.Combination
{
    public class SevenAngleHC : HintCombination
    {
        public SevenAngleHC(int priority)
            : base(priority)
        {
            AddMarker(new HintChipMarker(Priority, HintMapper.SevenAngle.GetDown(), Side.Bottom));
            AddMarker(new HintChipMarker(Priority, HintMapper.SevenAngle.GetLeft(), Side.Left));
            AddMarker(new HintChipMarker(Priority, HintMapper.SevenAngle.GetRight(), Side.Right));
            AddMarker(new HintChipMarker(Priority, HintMapper.SevenAngle.GetUp(), Side.Top));
        }
    }
}
