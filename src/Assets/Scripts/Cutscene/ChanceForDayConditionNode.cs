/*
 * Daily roll: seeding with the day of year repeats the same draw all day. Next(1, 100) gives 1 to
 * 99, so chance 30 passes on rolls up to 30.
 */
using System;

namespace Assets.Scripts.Cutscene
{
    [NodeGroup("Old")]
    internal class ChanceForDayConditionNode : ConditionNode
    {
        [UnityEngine.Range(0, 100)]
        public int chance;

        public override void Update()
        {
            Random rnd = new Random(DateTime.UtcNow.DayOfYear);
            {
                int val = rnd.Next(1, 100);
                _state = chance >= val;
            }
        }
    }
}
