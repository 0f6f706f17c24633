/*
 * Streak task logic in which losing a level steps the streak counter back by one, but only when
 * the counter is above zero.
 */
using Match3Engine;
using Streak;
using Assets.Scripts.Cutscene;

[NodeGroup("PinataParty")]
public class PinataPartyMatch3TaskLogic : StreavelraNixTaskLogic
{
    public override void LoseLevel(StreakEventItem streakEvent)
    {
        if (streakEvent.CurrentLevel > 0)
        {
            streakEvent.CurrentLevel -= 1;
        }
    }
}
