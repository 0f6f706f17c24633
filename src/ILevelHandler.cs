/// <summary>
/// Analytics handler for the level lifecycle: opened, loaded, set, first move, complete,
/// progression end, and an abort call that takes no data.
/// </summary>
public interface ILevelHandler : IAnalyticsHandler
{
    void LevelOpened (DTOLevel data);
    void LevelLoaded (DTOLevel data);
    void LevelComplete (DTOLevel data);
    void LevelAbort ();
    void LevelSet (DTOLevel data);
    void LevelFirstMoveMaked (DTOLevel data);

    void ProgressionEndLevel(DTOLevel data);
}
