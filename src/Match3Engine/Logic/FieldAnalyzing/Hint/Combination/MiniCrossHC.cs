/*
 * Registers the four MiniCross maps as hint markers with this combination's priority, each paired
 * with the Side its name gives; GetHint checks Down, Left, Right and Up in that order.
 */
using Match3Engine.Logic.FieldAnalyzing.Common;

namespace Match3Engine.Logic.FieldAnalyzing.Hint.Combination
{
    public class MiniCrossHC : HintCombination
    {
        #region MiniCrossHC methods
        public MiniCrossHC(int priority) 
            : base(priority)
        {
            AddMarker(new HintChipMarker(Priority, HintMapper.MiniCross.GetDown(), Side.Bottom));
            AddMarker(new HintChipMarker(Priority, HintMapper.MiniCross.GetLeft(), Side.Left));
            AddMarker(new HintChipMarker(Priority, HintMapper.MiniCross.GetRight(), Side.Right));
            AddMarker(new HintChipMarker(Priority, HintMapper.MiniCross.GetUp(), Side.Top));
        }
        #endregion
    }
}
