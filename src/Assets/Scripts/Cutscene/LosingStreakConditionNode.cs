
/*
 * Passes when the losing streak is at least minValue; for example, minValue 3 passes at 3.
 */
namespace Assets.Scripts.Cutscene
{
    [NodeGroup("Old")]
    internal class LosingStreakConditionNode : ConditionNode
    {
        public int minValue;

        public override void Update()
        {
            _state = GameController.Instance.GetLosingStreakValue() >= minValue;
        }
    }
}
