/// <summary>
/// Application life-cycle calls that AnalyticsController passes on to every tracker.
/// </summary>
public interface IBaseAnalyticsHandler : IAnalyticsHandler
{
    void OnStart();

    void OnUpdate();

    void OnPause(bool pause);

    void OnQuit();
}
