/*
 * Event asset with configured tasks, each tied to an event day, and a nested reward pack whose
 * child packs are milestone gifts. StartNewTasksIfPossible starts every configured task for each
 * day not yet started, up to the current day, and puts it in the runtime list. Gifts unlock by
 * comparing the count of rewarded runtime tasks with each child pack's Level, in order. Save and
 * Load persist the days started, the gift index and each task's progress. Load rebuilds the
 * runtime tasks from clones of the configured ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Cutscene;
using DailyTasks;
using Match3Engine;
using UnityEngine;

namespace ZooParty
{
	[Serializable]
	public class ZooPartyTaskInfo
	{
		/// <summary>
		/// A 1-based event day, compared with GetCurrentEventDay.
		/// </summary>
		public int day;
		public DailyTaskSubEventItem task;
	}
    
    [CreateAssetMenu(menuName = "SpecialEvent/ZooPartyEventItem")]
	public class ZooPartyEventItem : InGameEvents.SpecialEventItem, IDailyTaskEventItem
	{
        [SerializeField]
        protected Products.NestedProductsPackWithLevel reward;
		
		/// <summary>
		/// Index of the next milestone gift to claim, which also equals the number already claimed.
		/// </summary>
		public int CurrentGift { get; set; }

        public List<ZooPartyTaskInfo> tasks = new List<ZooPartyTaskInfo>();

		private List<DailyTaskSubEventItem> _runtimeTasks = new List<DailyTaskSubEventItem>();
		public List<DailyTaskSubEventItem> RuntimeActiveTasks => _runtimeTasks;

        public int serverRelevantTime;
        /// <summary>
        /// The last event day whose tasks were started; 0 before any.
        /// </summary>
        private int _daysStarted;

        public event Action<DailyTaskSubEventItem> OnSubTaskStart;
		public event Action<DailyTaskSubEventItem> OnSubTaskEnd;
		public event Action<DailyTaskSubEventItem> OnSubTaskAdd;
		
        public Products.NestedProductsPackWithLevel Reward => reward;

		public int GetRewardedTasksCount()
		{
			var count = 0;
			for (var i = 0; i < _runtimeTasks.Count; i++)
			{
				if (_runtimeTasks[i].isRewardReceived)
				{
					count++;
				}
			}

			return count;
		}

		public int GetTotalTasksCount()
		{
			return tasks.Count;
		}

		public int GetCurrentEventDay()
		{
			// TimeSpan.Days truncates, so day 1 covers the first 24 hours. Example: 50 hours after
			// StartDate gives Days 2, which is day 3.
			return (DateTime.UtcNow - DateTimeUtils.UnixTimeToDateTime(StartDate)).Days + 1;
		}

		public bool IsOnKeyStage(out int index)
		{
			// A gift is ready when one remains and its Level does not exceed the rewarded count.
			// Example: Level 3, 3 rewarded, CurrentGift 0 gives true with index 0. Otherwise the
			// index is -1.
			var result = Reward.ChildPacks.Count > CurrentGift && !(reward.ChildPacks[CurrentGift].Level > GetRewardedTasksCount());
			index = result ? CurrentGift : -1;
			return result;
		}

		public override void Init()
		{
			base.Init();

			for (var i = 0; i < _runtimeTasks.Count; i++)
			{
				_runtimeTasks[i].ParentEventItem = this;
				_runtimeTasks[i].Init();
			}
		}

		public override void UpdateEvent()
		{
			base.UpdateEvent();

			for (var i = 0; i < _runtimeTasks.Count; i++)
			{
				var subTask = _runtimeTasks[i];
				subTask.UpdateEvent();
			}

			var hasNewTasks = StartNewTasksIfPossible();

			// New tasks pop the window only from day 2 on, so the day-1 start stays silent.
			if (hasNewTasks && _daysStarted > 1)
			{
				ShowPopup();
			}
			
			if (IsAnyTaskCompletedRecently())
			{
				ShowPopup();
			}
		}
		
		public override void EndEvent()
		{
			base.EndEvent();
			_daysStarted = 0;
			CurrentGift = 0;
			// Tasks never rewarded are reported to analytics as not completed before their state
			// is reset.
			for (var i = 0; i < _runtimeTasks.Count; i++)
			{
				if(!_runtimeTasks[i].isRewardReceived)
				{
					CallAnalyticsForEndTask(_runtimeTasks[i]);
				}
				
                // StartNewTasksIfPossible adds the configured task objects themselves, so this
                // reset clears state held on the configured tasks.
                _runtimeTasks[i].Progress = 0;
                _runtimeTasks[i].PrevProgress = 0;
                _runtimeTasks[i].isRewardReceived = false;
			}
			_runtimeTasks.Clear();
		}

        public override bool IsAvailable()
        {
            return base.IsAvailable() && !IsAllRewardsReceived();
        }

		public bool IsAllRewardsReceived()
		{
			// With no configured tasks this is true, which makes IsAvailable false.
			return GetRewardedTasksCount() >= GetTotalTasksCount();
		}
		
		public bool IsAnyTaskCompletedRecently()
		{
			for (var i = 0; i < _runtimeTasks.Count; i++)
			{
				var runtimeTask = _runtimeTasks[i];

				if(IsTaskCompletedRecently(runtimeTask))
				{
					return true;
				}
			}

			return false;
		}

		public bool IsTaskCompletedRecently(DailyTaskSubEventItem task)
		{
			// PrevProgress below the maximum means completion happened after start or load. A task
			// already done when loaded is not counted.
			return task.IsDone() && !task.isRewardReceived && task.PrevProgress < task.MaxProgress;
		}

		public override EventData.SEvent GetSaveData()
        {
            return new ZooPartyDailyTaskData();
        }

        public override void Save(EventData.SEvent sEventData)
        {
            base.Save(sEventData);

			// The cast relies on sEventData coming from GetSaveData.
			ZooPartyDailyTaskData data = (ZooPartyDailyTaskData)sEventData;
			data.daysStarted = _daysStarted;
			data.currentGift = CurrentGift;

            data.tasks.Clear();
            for (int i = 0; i < _runtimeTasks.Count; i++)
            {
                var item = _runtimeTasks[i];
                var dailyTask = new ZooPartyDailyTaskData.SDailyTask()
                {
                    id = item.id,
                    progress = item.Progress,
                    endDate = item.EndDate,
                    rewarded = item.isRewardReceived
                };

				data.tasks.Add(dailyTask);
			}
        }

		public override void Load(EventData.SEvent sEventData)
        {
            base.Load(sEventData);

			ZooPartyDailyTaskData data = (ZooPartyDailyTaskData)sEventData;
			_daysStarted = data.daysStarted;
			CurrentGift = data.currentGift;

			_runtimeTasks.Clear();
            for (int i = 0; i < data.tasks.Count; i++)
            {
                var dailyTask = data.tasks[i];
                var task = DuplicateTaskById(dailyTask.id);
                if (task)
                {
                    task.Progress = dailyTask.progress;
                    // Setting PrevProgress to the saved progress keeps tasks finished before
                    // saving from counting as recently completed.
                    task.PrevProgress = dailyTask.progress;
                    task.EndDate = dailyTask.endDate;
                    task.isRewardReceived = dailyTask.rewarded;
                    task.ParentEventItem = this;
                }

                // A task whose id is no longer configured is skipped.
                if (task)
                {
                    _runtimeTasks.Add(task);
                }
            }
        }

        public override List<ICoreTaskLogic> GetCoreTaskLogics()
        {
            List<ICoreTaskLogic> logics = base.GetCoreTaskLogics();

            for (var i = 0; i < _runtimeTasks.Count; i++)
            {
                var subTask = _runtimeTasks[i];
                if (subTask.HasPart<InGameEvents.CoreTaskLogicEventPart>())
                {
                    logics.AddRange(subTask.GetCoreTaskLogics());
                }
            }

            return logics;
        }

		public bool StartNewTasksIfPossible()
		{
			var hasNewTasks = false;
			var currentDay = GetCurrentEventDay();
			// Catches up over several days. Example: _daysStarted 1 on day 4 starts days 2, 3 and
			// 4 and leaves _daysStarted at 4.
			for (int i = _daysStarted + 1; i <= currentDay; i++)
			{
				_daysStarted = i;
				hasNewTasks = true;

				for (int j = 0; j < tasks.Count; j++)
				{
					if (tasks[j].day == i)
					{
						AddSubTask(tasks[j].task);
						StartSubTask(tasks[j].task);
					}
				}
            }
			
			return hasNewTasks;
		}

        public void AddSubTask(DailyTaskSubEventItem subTask)
        {
            subTask.ParentEventItem = this;
            subTask.Init();
            _runtimeTasks.Add(subTask);

            EventHelper.SafeCall(OnSubTaskAdd, subTask);
        }
        
        public void StartSubTask(DailyTaskSubEventItem subTask)
        {
            subTask.Progress = 0;
            subTask.PrevProgress = 0;
            subTask.ParentEventItem = this;
            subTask.StartDate = StartDate;
            subTask.EndDate = EndDate;
            subTask.isRewardReceived = false;
            subTask.Init();
            subTask.StartEvent();

            EventHelper.SafeCall(OnSubTaskStart, subTask);

			DTOZooPartyTaskStart startDTO = new DTOZooPartyTaskStart
            {
				taskId = subTask.id,
				taskDay = GetTaskDay(subTask),
				amount = subTask.MaxProgress
			};
			
			MonoSingleton<AnalyticsController>.Instance.Call<IZooPartyDailyTaskHandler>(x =>
			{
				x.StartDailyTask(startDTO);
			});
        }

        public void EndSubTask(DailyTaskSubEventItem endedSubTask)
        {
            endedSubTask.EndEvent();
            // The flag is set before the analytics call, so a task ended here is reported with
            // completed = 1.
            endedSubTask.isRewardReceived = true;
            EventHelper.SafeCall(OnSubTaskEnd, endedSubTask);

            CallAnalyticsForEndTask(endedSubTask);
        }

        private void CallAnalyticsForEndTask(DailyTaskSubEventItem endedSubTask)
        {
	        DTOZooPartyTaskEnd endDTO = new DTOZooPartyTaskEnd
            {
		        taskId = endedSubTask.id,
		        taskDay = GetTaskDay(endedSubTask),
		        completed = (endedSubTask.isRewardReceived ? 1 : 0),
		        amountCollected = endedSubTask.Progress,
		        amount = endedSubTask.MaxProgress
	        };
	        
	        MonoSingleton<AnalyticsController>.Instance.Call<IZooPartyDailyTaskHandler>(x =>
	        {
		        x.EndDailyTask(endDTO);
	        });
        }
		
		private int GetTaskDay(DailyTaskSubEventItem task)
		{
			var firstTask = tasks.FirstOrDefault(x => x.task.id == task.id);
			// The first configured entry with the same id wins; an unknown id gives day 0.
			return firstTask == null ? 0 : firstTask.day;
		}

		public DailyTaskSubEventItem DuplicateTaskById(string id)
        {
            for (int i = 0; i < tasks.Count; i++)
            {
                var item = tasks[i];
                if (item.task.id == id)
                {
                    return (DailyTaskSubEventItem)item.task.Clone();
                }
            }

            return null;
        }

		public DailyTaskSubEventItem GetRuntimeTaskById(string id)
		{
			for (int i = 0; i < _runtimeTasks.Count; i++)
			{
				var item = _runtimeTasks[i];
				if (item.id == id)
				{
					return item;
				}
			}

			return null;
		}

        public void FinishEvent()
        {
            // Called from the task window after the last gift is claimed.
            EndDate = 0;
            MonoSingleton<GameController>.Instance.EventController.UpdateEvents();
        }
	}
}
