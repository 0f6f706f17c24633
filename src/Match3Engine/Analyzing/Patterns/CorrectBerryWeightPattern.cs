/*
 * Returns a new clone of its stored solution when ChipSet holds the target chip, and null
 * otherwise, so each successful match yields its own command instance while the pattern keeps the
 * original as a template.
 */
namespace Match3Engine.Analyzing.Patterns
{
    using Commands;

    public class CorrectBerryWeightPattern : IPattern<ISolution>
    {
        private int _targetId;
        private ISolution _solution;

        public CorrectBerryWeightPattern(int targerId, ISolution solution)
        {
            _targetId = targerId;
            _solution = solution;
        }

        public ISolution Match()
        {
            ISolution solution;

            if (ChipSet.HasChip(_targetId))
                solution = _solution.Clone();
            else
                solution = null;

            return solution;
        }

        public override string ToString()
        {
            return "CorrectBerryWeightPattern";
        }
    }
}
