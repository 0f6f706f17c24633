using Match3Engine.Logic.FieldAnalyzing.Common;

namespace Match3Engine.Logic.FieldAnalyzing.Hint.Combination
{
    public class FiveAngleHC : HintCombination
    {
        /// <summary>
        /// Covers all four L corners with two swap directions each, eight markers in all. Each
        /// table is paired with the side the chip is swapped from.
        /// </summary>
        public FiveAngleHC(int priority)
            : base(priority)
        {
            AddMarker(new HintChipMarker(Priority, HintMapper.FiveAngle.I.GetDown(), Side.Bottom));
            AddMarker(new HintChipMarker(Priority, HintMapper.FiveAngle.I.GetLeft(), Side.Left));
            AddMarker(new HintChipMarker(Priority, HintMapper.FiveAngle.II.GetDown(), Side.Bottom));
            AddMarker(new HintChipMarker(Priority, HintMapper.FiveAngle.II.GetRight(), Side.Right));
            AddMarker(new HintChipMarker(Priority, HintMapper.FiveAngle.III.GetRight(), Side.Right));
            AddMarker(new HintChipMarker(Priority, HintMapper.FiveAngle.III.GetUp(), Side.Top));
            AddMarker(new HintChipMarker(Priority, HintMapper.FiveAngle.IV.GetLeft(), Side.Left));
            AddMarker(new HintChipMarker(Priority, HintMapper.FiveAngle.IV.GetUp(), Side.Top));
        }
    }
}
