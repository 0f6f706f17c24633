/*
 * Popup for the event's daily tasks. It has a tab per day, a progress bar counting rewarded tasks
 * out of all configured tasks, and a row of milestone presents. OpenWindow picks a day tab, then
 * UpdateContent sets the progress and calls SetDay to fill the task views and tab states.
 * Rewarding a task and claiming a milestone gift both use the shared reward popup and redraw
 * afterwards. A coroutine waits for that popup to hide before offering the next gift, and claiming
 * the last gift closes the window and finishes the event.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace ZooParty
{
	public class UIZooPartyTaskWindow : UISpecialEventPopup
	{
		[Header("UIZooPartyTaskWindow")]
		[SerializeField]
		private string _rewardWindowId;

		[SerializeField]
		private List<TaskView> _tasksView;

		[SerializeField]
		private ZooPartyToogleView[] _tabs;

		[SerializeField]
		private UIProgress _progressBar;

		[SerializeField]
		private TMP_Text _progressText;

		[SerializeField]
		private string _lockedTabLocalizationKey;

		[SerializeField]
		private Transform[] _tooltipPositions;

		[SerializeField]
		private float _animDelay;

		[SerializeField]
		private GameObject[] _presentsContainer;
		[SerializeField]
		private UnityEvent _onTaskDoneRecently;

		private ZooPartyEventItem _zooPartyEvent;
		private int _currentDayTab;

		public override void OpenWindow()
		{
			_zooPartyEvent = m_Item as ZooPartyEventItem;

			// The field starts at zero, so only the first opening picks the highest unrewarded
			// day. Later openings keep the last viewed tab.
			if(_currentDayTab == 0)
			{
				UpdateCurrentDayToMaxUncompleted();
			}

			// This runs after the default choice, so a day with a freshly completed task overrides
			// it.
			UpdateCurrentDayTabIfTaskCompletedRecently();

			UpdateContent();

			base.OpenWindow();

			InvokeHelper.Invoke(ReceiveGiftIfPossibleCoroutine());
		}

		private void UpdateCurrentDayTabIfTaskCompletedRecently()
		{
			for(var i = 0; i < _zooPartyEvent.RuntimeActiveTasks.Count; i ++)
			{
				var runtimeTask = _zooPartyEvent.RuntimeActiveTasks[i];

				if(_zooPartyEvent.IsTaskCompletedRecently(runtimeTask))
				{
					var info = _zooPartyEvent.tasks.FirstOrDefault(x => x.task.id == runtimeTask.id);
					if (info != null)
					{
						_currentDayTab = info.day;

						// The event is invoked after _animDelay. The return stops at the first
						// recently completed task in RuntimeActiveTasks order.
						InvokeHelper.Invoke(_onTaskDoneRecently.Invoke, _animDelay);
						
						return;
					}
				}
			}
		}

		private void UpdateCurrentDayToMaxUncompleted()
		{
			// Day 1 is the fallback when every runtime task is rewarded. Example: unrewarded tasks
			// configured for days 1 and 3 give tab 3.
			_currentDayTab = 1;

			for (var i = 0; i < _zooPartyEvent.RuntimeActiveTasks.Count; i++)
			{
				var runtimeTask = _zooPartyEvent.RuntimeActiveTasks[i];

				if (!runtimeTask.isRewardReceived)
				{
					var info = _zooPartyEvent.tasks.FirstOrDefault(x => x.task.id == runtimeTask.id);
					if (info != null && info.day > _currentDayTab)
					{
						_currentDayTab = info.day;
					}
				}
			}
		}

		public void SetDay(int day)
		{
			// New days are started first, so the runtime tasks for the requested day exist before
			// the lookup below.
			_zooPartyEvent.StartNewTasksIfPossible();

			// Days after the current event day are locked. Example: on event day 3, asking for day
			// 4 opens the coming-soon popup instead.
			if(day <= _zooPartyEvent.GetCurrentEventDay())
			{
				_currentDayTab = day;
				
				var tasksForDay = _zooPartyEvent.tasks.Where(x => x.day == day).ToArray();
				
				// Views are filled by index from the day's configured tasks, so each day needs at
				// least as many tasks as there are views.
				for (int i = 0; i < _tasksView.Count; i++)
				{
					var runtimeTask = _zooPartyEvent.GetRuntimeTaskById(tasksForDay[i].task.id);
					if(runtimeTask != null)
					{
						_tasksView[i].SetDataRuntime(runtimeTask);
					}
					else
					{
						Debug.LogError("ERROR! " + tasksForDay[i].task.id);
					}
				}

				// Tab i stands for day i + 1 and ends up in one state: active for the chosen day,
				// locked past the current day, disabled otherwise.
				for (var i = 0; i < _tabs.Length; i++)
				{
					_tabs[i].tabActive.SetActive((i + 1) == day);
					var locked = (i + 1) > _zooPartyEvent.GetCurrentEventDay();
					_tabs[i].tabLocked.SetActive(locked);
					_tabs[i].tabDisable.SetActive((i + 1) != day && !locked);
				}
			}
			else
			{
				UIComingSoonPopup window = MonoSingleton<UIMainController>.Instance.GetWindow<UIComingSoonPopup>("ComingSoonPopup");
				if (window)
				{
					// The localization key is a format string that takes the day number and is
					// looked up in the "Events" table.
					var key = string.Format(_lockedTabLocalizationKey, day);
					var text = Language.Get(key, "Events");
					window.SetData(text);
					window.OpenWindow();
				}
			}
		}

		public void ShowReward(TaskView taskView)
		{
			UIBaseRewardPopup window = MonoSingleton<UIMainController>.Instance.GetWindow<UIBaseRewardPopup>(_rewardWindowId);

			if (window != null)
			{
				var task = taskView.currentDailyTask;
				window.GiftsPack = task.GetReward();
				// On close, ending the sub-task marks it rewarded. The redraw then animates the
				// bar for that one new reward, and a milestone gift is checked afterwards.
				window.OpenPopup(x =>
				{
					task.ParentEventItem.EndSubTask(task);
					UpdateContent(true);
					
					InvokeHelper.Invoke(ReceiveGiftIfPossibleCoroutine());
				});
			}
		}

		private IEnumerator ReceiveGiftIfPossibleCoroutine()
		{
			UIBaseRewardPopup rewardPopup = MonoSingleton<UIMainController>.Instance.GetWindow<UIBaseRewardPopup>(_rewardWindowId);
			// Polls each frame while the shared reward popup is visible, so the gift is not put
			// into a window still showing a task reward.
			while (rewardPopup != null && rewardPopup.IsWindowVisible())
			{
				yield return null;
			}

			ReceiveGiftIfPossible();
		}

		private void ReceiveGiftIfPossible()
		{
			int key;
			// The out key is the index of the next gift pack. It is set only when enough tasks are
			// rewarded to unlock that pack.
			if (!_zooPartyEvent.IsOnKeyStage(out key))
			{
				return;
			}

			UIBaseRewardPopup window = MonoSingleton<UIMainController>.Instance.GetWindow<UIBaseRewardPopup>(_rewardWindowId);

			if (window != null)
			{
				window.GiftsPack = _zooPartyEvent.Reward.ChildPacks[key];
				window.OpenPopup(
					x =>
					{
						// Each claimed gift advances CurrentGift. Once it reaches the number of
						// child packs, the window closes and the event is finished.
						_zooPartyEvent.CurrentGift++;

						if (_zooPartyEvent.CurrentGift >= _zooPartyEvent.Reward.ChildPacks.Count)
						{
							CloseWindow();
							_zooPartyEvent.FinishEvent();
						}
						else
						{
							UpdateContent();
						}
						
					});
			}
		}

		private void UpdateContent(bool animateProgressBar = false)
		{
			var rewardedCount = _zooPartyEvent.GetRewardedTasksCount();
			var totalTasksCount = _zooPartyEvent.GetTotalTasksCount();
			
			_progressText.text = string.Format("{0}/{1}", rewardedCount, totalTasksCount);
			
			if (animateProgressBar)
			{
				// The animated branch passes rewardedCount - 1 where the static branch passes
				// rewardedCount, since ShowReward calls this right after one more task was
				// rewarded.
				_progressBar.SetData(totalTasksCount, rewardedCount, rewardedCount - 1, true, false);
			}
			else
			{
				_progressBar.SetData(totalTasksCount, rewardedCount, rewardedCount, false);
			}

			// A stored tab past the current event day falls back to day 1.
			if(_currentDayTab > _zooPartyEvent.GetCurrentEventDay())
			{
				_currentDayTab = 1;
			}
			
			SetDay(_currentDayTab);
			
			UpdateProgressBarPresents();
		}

		public void ShowTooltip(int index)
		{
			// The same index picks both the child pack and the tooltip anchor, so the two arrays
			// line up.
			var products = _zooPartyEvent.Reward.ChildPacks[index].Products;
			UIRewardTooltipPopup tooltip = MonoSingleton<UIMainController>.Instance.GetWindow<UIRewardTooltipPopup>("RewardTooltip");
			tooltip.SetData(products, _tooltipPositions[index].position);
			tooltip.OpenPopup();
		}
		
		public void UpdateProgressBarPresents()
		{
			for (int i = 0; i < _presentsContainer.Length; i++)
			{
				// Presents below CurrentGift are already claimed and hidden. Example: with
				// CurrentGift 2, presents 0 and 1 are off.
				_presentsContainer[i].SetActive(i >= _zooPartyEvent.CurrentGift);
			}
		}
	}
}
