/*
 * Turns a bomb pattern found by the inherited BombSC.Match into a hint. When the cell matches, the
 * chip there is wrapped in a HintBomb; otherwise GetHint returns null.
 */
using Match3Engine.Logic.FieldAnalyzing.Shuffle.Combination;

namespace Match3Engine.Logic.FieldAnalyzing.Hint.Combination
{
    public class BombHC : BombSC, IHintMarker
    {
        #region Properties and fields

        public int Priority { get; private set; }

        // fields
        private System.Collections.Generic.List<IHintMarker> _markerlist;
        #endregion

        public BombHC(int priority)
        {
            Priority = priority;
        }

        #region BombHC methods
        public Hint GetHint(int x, int y, FieldAssistant fieldAssistant)
        {
            Hint hint;
            if (Match(x, y, fieldAssistant))
            {
                // The cast assumes Match succeeds only where a Bomb sits at (x, y); any other chip
                // type throws InvalidCastException.
                Bomb bomb = (Bomb)fieldAssistant.GetChip(x, y);
                hint = new HintBomb(bomb);
            }
            else
            {
                hint = null;
            }
            return hint;
        }
        #endregion
    }
}
