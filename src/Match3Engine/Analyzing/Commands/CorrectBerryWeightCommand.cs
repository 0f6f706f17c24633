/*
 * Multiplies one chip id's spawn probability in ChipSet by a fixed factor: with factor 1.5, a
 * probability of 0.2 becomes 0.3. Undo does nothing, and Clone returns a new command with the same
 * id and factor.
 */
namespace Match3Engine.Analyzing.Commands
{
    public class CorrectBerryWeightCommand : ISolution, Match3Engine.Core.Command.ICommand
    {
        private int _berryId;
        private float _coef;

        public CorrectBerryWeightCommand(int berryId, float coef)
        {
            _berryId = berryId;
            _coef = coef;
        }

        public void Do()
        {
            var chipsetProbability = ChipSet.GetProbability(_berryId);
            var correctProbability = _coef * chipsetProbability;
            ChipSet.SetProbability(_berryId, correctProbability);
        }

        public void Undo() { }

        public ISolution Clone()
        {
            return new CorrectBerryWeightCommand(_berryId, _coef);
        }
    }
}
