using System;

namespace DailyTasks
{
    /// <summary>
    /// An event made of daily sub-tasks: the event's dates (which its sub-tasks take over), the
    /// start and end of a sub-task, and the notice that a sub-task ended.
    /// </summary>
    public interface IDailyTaskEventItem
    {
        int StartDate { get; }
        int EndDate { get; }

        event Action<DailyTaskSubEventItem> OnSubTaskEnd;

        void StartSubTask(DailyTaskSubEventItem subTask);

        void EndSubTask(DailyTaskSubEventItem endedSubTask);
    }
}
