/*
 * Adds a priority and a hint to RainbowSC. Whenever the inherited Match succeeds at a cell,
 * GetHint wraps the chip there in a HintRainbow; otherwise it returns null. FieldAnalyzer
 * registers the same instance as a shuffle marker too.
 */
using Match3Engine.Logic.FieldAnalyzing.Shuffle.Combination;

namespace Match3Engine.Logic.FieldAnalyzing.Hint.Combination
{
    public class RainbowHC : RainbowSC, IHintMarker
    {
        #region Properties
        public int Priority { get; private set; }
        #endregion

        #region RainbowHC methods
        public RainbowHC(int priority)
            : base()
        {
            Priority = priority;
        }


        public Hint GetHint(int x, int y, FieldAssistant fieldAssistant)
        {
            Hint hint;
            if (Match(x, y, fieldAssistant))
            {
                Chip chip = fieldAssistant.GetChip(x, y);
                hint = new HintRainbow(chip);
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
