namespace DailyTasks
{
    /// <summary>
    /// Analytics for daily tasks: a task was started and ended.
    /// </summary>
    public interface IDailyTaskHandler : IAnalyticsHandler
    {
        void StartDailyTask(DTODailyTaskStart data);

        void EndDailyTask(DTODailyTaskEnd data);
    }
}
