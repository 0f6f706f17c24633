/*
 * Registers the four MiniT maps, one per swap side, as hint markers with this combination's
 * priority; GetHint checks Left, Right, Down and Up in that order.
 */
using Match3Engine.Logic.FieldAnalyzing.Common;

namespace Match3Engine.Logic.FieldAnalyzing.Hint.Combination
{
    public class MiniTHC : HintCombination
    {
        #region MiniTHC method
        public MiniTHC(int priority) 
            : base(priority)
        {
            AddMarker(new HintChipMarker(Priority, HintMapper.MiniT.GetLeft(), Side.Left));
            AddMarker(new HintChipMarker(Priority, HintMapper.MiniT.GetRight(), Side.Right));
            AddMarker(new HintChipMarker(Priority, HintMapper.MiniT.GetDown(), Side.Bottom));
            AddMarker(new HintChipMarker(Priority, HintMapper.MiniT.GetUp(), Side.Top));
        }
        #endregion
    }
}
