/// <summary>
/// Analytics for the battle pass: its window was used (opened, a reward claimed), and a goal was
/// passed.
/// </summary>
public interface IBattlePassHandler : IAnalyticsHandler
{
    void BattlePassWindow(DTOBattlePassWindow data);

    void BattlePassProgress(DTOBattlePassProgress data);
}
