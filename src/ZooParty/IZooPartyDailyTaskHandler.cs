/*
 * Extends IAnalyticsHandler with calls that start and end daily tasks, each taking a data object.
 */
namespace ZooParty
{
    public interface IZooPartyDailyTaskHandler : IAnalyticsHandler
    {
        void StartDailyTask(DTOZooPartyTaskStart data);
        void EndDailyTask(DTOZooPartyTaskEnd data);
    }
}
