/*
 * Registers eight four-cell line patterns as hint markers sharing this combination's priority.
 * Four horizontal maps are paired with Top or Bottom, and four vertical maps with Left or Right.
 */
using Match3Engine.Logic.FieldAnalyzing.Common;

namespace Match3Engine.Logic.FieldAnalyzing.Hint.Combination
{
    public class FourLineHC : HintCombination
    {
        #region FourLineHC method
        public FourLineHC(int priority) 
            : base(priority)
        {
            AddMarker(new HintChipMarker(Priority, HintMapper.FourLine.Horizontal.GetLeftDown(), Side.Bottom));
            AddMarker(new HintChipMarker(Priority, HintMapper.FourLine.Horizontal.GetLeftUp(), Side.Top));
            AddMarker(new HintChipMarker(Priority, HintMapper.FourLine.Horizontal.GetRightDown(), Side.Bottom));
            AddMarker(new HintChipMarker(Priority, HintMapper.FourLine.Horizontal.GetRightUp(), Side.Top));

            // Vertical markers come after horizontal ones, so when both fit at a cell, GetHint
            // returns the horizontal marker's hint.
            AddMarker(new HintChipMarker(Priority, HintMapper.FourLine.Vertical.GetDownLeft(), Side.Left));
            AddMarker(new HintChipMarker(Priority, HintMapper.FourLine.Vertical.GetDownRight(), Side.Right));
            AddMarker(new HintChipMarker(Priority, HintMapper.FourLine.Vertical.GetUpLeft(), Side.Left));
            AddMarker(new HintChipMarker(Priority, HintMapper.FourLine.Vertical.GetUpRight(), Side.Right));
        }
        #endregion
    }
}
