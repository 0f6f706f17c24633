
/*
 * Passes while DateTimeUtils.IsTimeOfDay reports the configured time of day, checked again on each
 * Update.
 */
namespace Assets.Scripts.Cutscene
{
    [NodeGroup("Old")]
    internal class TimeOfDayConditionNode : ConditionNode
    {
        public TimeOfDay timeOfDay;

        public override void Update()
        {
            _state = DateTimeUtils.IsTimeOfDay(timeOfDay);
        }
    }
}
