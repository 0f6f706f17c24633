/// <summary>
/// Records a battle pass id and its time left from the given part; goldKey and stageComplete are
/// left for the caller.
/// </summary>
public class DTOBattlePassProgress : AnalyticsBaseParameters
{
    public string battlePassName;
    public int goldKey;
    public int stageComplete;
    public int timeToEnd;

    public DTOBattlePassProgress(InGameEvents.BattlePassPart battlePassPart)
    {
        battlePassName = battlePassPart.EventItem.id;
        // Time left is EndDate minus the current time from DateTimeUtils, so it goes negative once
        // the end has passed.
        timeToEnd = battlePassPart.EventItem.EndDate - DateTimeUtils.GetCurrentTime();
    }
}
