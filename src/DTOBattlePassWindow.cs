/*
 * Captures a battle pass window snapshot from the pass part plus the current level and depositor
 * status; triggerId and stage are left for the caller.
 */
using Assets.Scripts.Core;

public class DTOBattlePassWindow
{
    public string battlePassName;
    public string triggerId;
    public int stage;
    public int timeToEnd;
    public int levelId;
    public int isClientDepositor;

    public DTOBattlePassWindow(InGameEvents.BattlePassPart battlePassPart)
    {
        battlePassName = battlePassPart.EventItem.id;
        timeToEnd = battlePassPart.EventItem.EndDate - DateTimeUtils.GetCurrentTime();
        levelId = MonoSingleton<GameController>.Instance.GetMatch3Level();
        // The depositor flag is stored as 1 or 0, not as a bool.
        isClientDepositor = MonoSingleton<StorageController>.Instance.IAPHistory.IsDepositor() ? 1 : 0;
    }
}
