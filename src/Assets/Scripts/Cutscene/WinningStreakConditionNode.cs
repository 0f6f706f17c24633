
/*
 * Passes when the winning streak is at least minValue; for example, minValue 2 passes at 2.
 */
namespace Assets.Scripts.Cutscene
{
    [NodeGroup("Old")]
    internal class WinningStreakConditionNode : ConditionNode
    {
        public int minValue;

        public override void Update()
        {
            _state = GameController.Instance.GetWinningStreakValue() >= minValue;
        }
    }
}
