/*
 * Analytics handler receiving TrackerData.STracker, which the static using lets it name directly.
 */
using static TrackerData;

public interface ITrackerDataHandler : IAnalyticsHandler
{
    void SetData(STracker data);
}
