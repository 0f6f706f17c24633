/*
 * Registers the four FiveLine maps, one per swap side, as hint markers carrying this combination's
 * priority; GetHint tries Down, Up, Left and Right in that order.
 */
using Match3Engine.Logic.FieldAnalyzing.Common;

namespace Match3Engine.Logic.FieldAnalyzing.Hint.Combination
{
    public class FiveLineHC : HintCombination
    {
        public FiveLineHC(int priority) : base(priority)
        {
            AddMarker(new HintChipMarker(Priority, HintMapper.FiveLine.GetDown(), Side.Bottom));
            AddMarker(new HintChipMarker(Priority, HintMapper.FiveLine.GetUp(), Side.Top));
            AddMarker(new HintChipMarker(Priority, HintMapper.FiveLine.GetLeft(), Side.Left));
            AddMarker(new HintChipMarker(Priority, HintMapper.FiveLine.GetRight(), Side.Right));
        }
    }
}
