/*
 * Runs a daily-task event that keeps a set of randomly drawn sub-tasks, picked from the configured
 * tasks templates, in runtimeActiveTasks and forwards lifecycle calls to them. StartEvent fills
 * the set on the first start, and Load rebuilds it from saved ids before topping it up. Both go
 * through GenerateTasks and CanAddSubTask, which forbid two active tasks with the same id or
 * complexity. Popups call StartSubTask and EndSubTask; ending a task raises OnSubTaskEnd, reports
 * analytics, resets the task's progress and draws replacements, which are announced through
 * OnSubTaskAdd. Save writes only tasks that are active or done, so Load regenerates the remaining
 * slots.
 */
using System;
using System.Collections.Generic;
using InGameEvents;
using UnityEngine;

namespace DailyTasks
{
    [CreateAssetMenu(menuName = "SpecialEvent/DailyTasks/DailyTaskEventItem")]
    public class DailyTaskEventItem : SpecialEventItem, IDailyTaskEventItem
    {
        /// <summary>
        /// Target number of sub-tasks in runtimeActiveTasks; GenerateTasks and EndSubTask draw
        /// until the list reaches it or no candidate passes CanAddSubTask.
        /// </summary>
        [SerializeField] protected int subTaskActiveCount;
        public int SubTaskActiveCount => subTaskActiveCount;
        [SerializeField] protected bool subTaskAutoStart;
        public bool SubTaskAutoStart => subTaskAutoStart;
        /// <summary>
        /// Template pool; GetTaskById and GetRandomTask return the Clone() of an entry rather than
        /// the entry itself.
        /// </summary>
        [SerializeField] protected List<DailyTaskSubEventItem> tasks = new List<DailyTaskSubEventItem>();
        /// <summary>
        /// Sub-tasks currently offered to the player, holding their runtime Progress and dates;
        /// emptied by EndEvent, Clear and Load.
        /// </summary>
        protected List<DailyTaskSubEventItem> runtimeActiveTasks = new List<DailyTaskSubEventItem>();
        public List<DailyTaskSubEventItem> RuntimeActiveTasks => runtimeActiveTasks;
        public event Action<DailyTaskSubEventItem> OnSubTaskEnd;
        public event Action<DailyTaskSubEventItem> OnSubTaskStart;
        public event Action<DailyTaskSubEventItem> OnSubTaskAdd;

        public override void Init()
        {
            base.Init();

            // Only tasks already in the list are initialised here; EndSubTask initialises the
            // tasks it appends later.
            for (int i = 0; i < runtimeActiveTasks.Count; i++)
            {
                runtimeActiveTasks[i].ParentEventItem = this;
                runtimeActiveTasks[i].Init();
            }
        }

        public override void UpdateEvent()
        {
            base.UpdateEvent();

            for (int i = 0; i < runtimeActiveTasks.Count; i++)
            {
                DailyTaskSubEventItem task = runtimeActiveTasks[i];
                task.UpdateEvent();
            }

            // Any task that has expired or reached MaxProgress makes this update call ShowPopup;
            // the task found is not ended here.
            DailyTaskSubEventItem taskToStop = runtimeActiveTasks.Find(x => x.IsExpired() || x.IsDone());
            if (taskToStop)
            {
                ShowPopup();
            }
        }

        public override EventData.SEvent GetSaveData()
        {
            return new DailyTaskData();
        }

        public override void Save(EventData.SEvent sEventData)
        {
            base.Save(sEventData);

            // The cast assumes sEventData came from GetSaveData, which returns a DailyTaskData.
            DailyTaskData dailyTaskData = (DailyTaskData) sEventData;

            dailyTaskData.tasks.Clear();

            for (int i = 0; i < RuntimeActiveTasks.Count; i++)
            {
                DailyTaskSubEventItem task = RuntimeActiveTasks[i];
                // IsActive needs EndDate in the future, so a task that was never started (EndDate
                // 0), or that expired unfinished, is not written.
                if (task.IsActive() || task.IsDone())
                {
                    dailyTaskData.tasks.Add(new DailyTaskData.SDailyTask()
                    {
                        id = task.id,
                        progress = task.Progress,
                        endDate = task.EndDate,
                    });
                }
            }
        }

        public override void StartEvent()
        {
            // Read before base.StartEvent so it reflects the state before this call; tasks are
            // generated only when the event was not already started.
            bool wasStarted = IsStarted();

            base.StartEvent();

            if (wasStarted)
            {
                return;
            }

            GenerateTasks();
        }

        public override void EndEvent()
        {
            base.EndEvent();

            for (int i = 0; i < runtimeActiveTasks.Count; i++)
            {
                runtimeActiveTasks[i].EndEvent();
            }

            runtimeActiveTasks.Clear();
        }

        protected void GenerateTasks()
        {
            // Example: subTaskActiveCount 3 with one loaded task gives two draws. Each added task
            // is in the list before the next draw, so CanAddSubTask also excludes its complexity.
            // A null draw is skipped and leaves the list short, and a negative count makes no
            // draws.
            int count = subTaskActiveCount - runtimeActiveTasks.Count;
            for (int i = 0; i < count; i++)
            {
                DailyTaskSubEventItem task = GetRandomTask(CanAddSubTask);
                if (task != null)
                {
                    runtimeActiveTasks.Add(task);
                }
            }
        }

        public override void Load(EventData.SEvent sEventData)
        {
            base.Load(sEventData);

            DailyTaskData dailyTaskData = (DailyTaskData) sEventData;

            runtimeActiveTasks.Clear();

            for (int i = 0; i < dailyTaskData.tasks.Count; i++)
            {
                DailyTaskData.SDailyTask task = dailyTaskData.tasks[i];
                // Ids with no matching template are dropped; each match is a template Clone() that
                // receives the saved progress and end date.
                DailyTaskSubEventItem taskEventItem = GetTaskById(task.id);

                if (taskEventItem)
                {
                    taskEventItem.Progress = task.progress;
                    taskEventItem.EndDate = task.endDate;
                    taskEventItem.ParentEventItem = this;
                    runtimeActiveTasks.Add(taskEventItem);
                }
            }

            // Tops up the restored list to subTaskActiveCount with fresh random tasks.
            GenerateTasks();
        }

        public DailyTaskSubEventItem GetTaskById(string id)
        {
            for (int i = 0; i < tasks.Count; i++)
            {
                DailyTaskSubEventItem task = tasks[i];
                if (task.id == id)
                {
                    // If several templates share an id, the first one wins.
                    return (DailyTaskSubEventItem) task.Clone();
                }
            }

            return null;
        }

        public DailyTaskSubEventItem GetRandomTask(Predicate<DailyTaskSubEventItem> predicate)
        {
            List<DailyTaskSubEventItem> possibleTasks = new List<DailyTaskSubEventItem>();
            for (int i = 0; i < tasks.Count; i++)
            {
                if (predicate(tasks[i]))
                {
                    possibleTasks.Add(tasks[i]);
                }
            }

            if (possibleTasks.Count > 0)
            {
                // Random.Range with int bounds excludes the upper bound, so the index runs from 0
                // to Count - 1.
                return (DailyTaskSubEventItem) possibleTasks[UnityEngine.Random.Range(0, possibleTasks.Count)].Clone();
            }

            return null;
        }

        public void EndSubTask(DailyTaskSubEventItem endedSubTask)
        {
            // EndTask
            endedSubTask.EndEvent();
            // Removed before refilling, so the freed slot is counted in the draw below and the
            // task no longer blocks its id or complexity in CanAddSubTask.
            runtimeActiveTasks.Remove(endedSubTask);
            OnSubTaskEnd.SafeCall(endedSubTask);

            // Send analytic
            DTODailyTaskEnd endDTO = new DTODailyTaskEnd
            {
                taskId = endedSubTask.id,
                isCompleted = endedSubTask.IsDone(),
                complexity = endedSubTask.Complexity,
                progress = endedSubTask.Progress,
                maxProgress = endedSubTask.MaxProgress
            };
            // The DTO is built before Progress is reset, so analytics receive the final progress
            // and whether the task was done.
            MonoSingleton<AnalyticsController>.Instance.Call<IDailyTaskHandler>(x => x.EndDailyTask(endDTO));

            // Clear progress
            endedSubTask.Progress = 0;

            // New task
            int count = subTaskActiveCount - runtimeActiveTasks.Count;
            for (int i = 0; i < count; i++)
            {
                // A candidate must differ by reference from endedSubTask and pass CanAddSubTask.
                // New tasks are initialised and added here but not started; StartSubTask starts
                // them later.
                DailyTaskSubEventItem task = GetRandomTask(x => x != endedSubTask && CanAddSubTask(x));
                if (task)
                {
                    task.ParentEventItem = this;
                    task.Init();
                    AddSubTask(task);
                }
            }
        }

        public void StartSubTask(DailyTaskSubEventItem subTask)
        {
            // StartTask
            subTask.Progress = 0;
            subTask.ParentEventItem = this;
            subTask.StartDate = StartDate;
            subTask.EndDate = EndDate;
            subTask.Init();
            subTask.StartEvent();
            OnSubTaskStart.SafeCall(subTask);

            // Analytics
            DTODailyTaskStart startDTO = new DTODailyTaskStart
            {
                taskId = subTask.id,
                complexity = subTask.Complexity,
                maxProgress = subTask.MaxProgress
            };
            MonoSingleton<AnalyticsController>.Instance.Call<IDailyTaskHandler>(x => x.StartDailyTask(startDTO));
        }

        public void AddSubTask(DailyTaskSubEventItem subTask)
        {
            runtimeActiveTasks.Add(subTask);
            OnSubTaskAdd.SafeCall(subTask);
        }

        public override List<Match3Engine.ICoreTaskLogic> GetCoreTaskLogics()
        {
            List<Match3Engine.ICoreTaskLogic> logics = base.GetCoreTaskLogics();

            for (int i = 0; i < RuntimeActiveTasks.Count; i++)
            {
                DailyTaskSubEventItem subEvent = RuntimeActiveTasks[i];
                // A sub-task returns an empty list unless IsActive, so unstarted or expired tasks
                // add no logic.
                if (subEvent.HasPart<CoreTaskLogicEventPart>())
                {
                    logics.AddRange(subEvent.GetCoreTaskLogics());
                }
            }

            return logics;
        }

        public override void Clear()
        {
            for (int i = 0; i < runtimeActiveTasks.Count; i++)
            {
                runtimeActiveTasks[i].Clear();
            }

            runtimeActiveTasks.Clear();

            if (m_Popup)
            {
                MonoSingleton<UIMainController>.Instance.RemoveWindow(m_Popup);
            }
            
            base.Clear();
        }

        private bool CanAddSubTask(DailyTaskSubEventItem subTask)
        {
            // Rejects any candidate whose id or complexity matches an active task. Example: with
            // complexities 1, 2 and 3 active, every candidate of those complexities is refused.
            bool haveSameTask = runtimeActiveTasks.FindIndex(x => x.id == subTask.id) != -1;
            bool haveSameComplexity = runtimeActiveTasks.FindIndex(x => x.Complexity == subTask.Complexity) != -1;
            return !haveSameTask && !haveSameComplexity;
        }
    }
}
