/*
 * Popup for a daily-task event that hosts one child popup per active sub-task under subTaskRoot.
 * OnInit subscribes once to the item's sub-task end and add events, then builds child popups for
 * tasks not yet shown and auto-starts ready tasks when SubTaskAutoStart is set. Ending a sub-task
 * removes its popup and remembers its sibling index, and the next added sub-task's popup is placed
 * at that index, so a new popup takes the slot of the ended one. Child popups open and close with
 * this window through OnWindowOpen and OnWindowClosed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DailyTasks
{
	public class UIDailyTaskPopup : UISpecialEventPopup
	{
		protected DailyTaskEventItem eventItem;

		[SerializeField]
		protected RectTransform subTaskRoot;

		[SerializeField]
		protected List<UIDailySubTaskPopup> subTasks = new List<UIDailySubTaskPopup>();

		protected bool isInit;
		protected int lastSiblingIndex;

		protected override void OnInit(InGameEvents.CompositeEventItem specialEvent)
		{
			base.OnInit(specialEvent);
			eventItem = (DailyTaskEventItem)m_Item;

			// The flag keeps repeated OnInit calls from subscribing twice, which would run each
			// handler once per subscription.
			if (!isInit)
			{
				eventItem.OnSubTaskEnd += OnSubTaskEnd;
				eventItem.OnSubTaskAdd += OnSubTaskAdd;
				isInit = true;
			}

			UpdateSubTasks();
		}

		private void OnDestroy()
		{
			// Unsubscribes only if OnInit subscribed, since eventItem is not set before OnInit
			// runs.
			if (isInit)
			{
				eventItem.OnSubTaskEnd -= OnSubTaskEnd;
				eventItem.OnSubTaskAdd -= OnSubTaskAdd;
			}
		}

		protected virtual void UpdateSubTasks()
		{
			eventItem.RuntimeActiveTasks.Sort();
			for (int i = 0; i < eventItem.RuntimeActiveTasks.Count; i++)
			{
				var subTask = eventItem.RuntimeActiveTasks[i];
				var popup = subTask.GetSpecialEventPopup() as UIDailySubTaskPopup;
				// Contains skips popups already hosted, so calling this again only adds sub-tasks
				// that are new.
				if (popup && !subTasks.Contains(popup))
				{
					popup.Init(subTask);
					popup.transform.SetParent(subTaskRoot, false);
					popup.ParentWindow = this;
					OnWindowOpen += popup.OpenWindow;
					OnWindowClosed += popup.CloseWindow;
					subTasks.Add(popup);

					if (subTask.IsReadyToStart() && eventItem.SubTaskAutoStart)
					{
						eventItem.StartSubTask(subTask);
					}
				}
			}
		}

		protected virtual void OnSubTaskEnd(DailyTaskSubEventItem subTask)
		{
			var popup = subTasks.Find(x => x.EventItem == subTask);
			if (popup)
			{
				subTasks.Remove(popup);
				// Remembered so that OnSubTaskAdd can put the next new popup into the slot this
				// one leaves.
				lastSiblingIndex = popup.transform.GetSiblingIndex();
				MonoSingleton<UIMainController>.Instance.RemoveWindow(popup);
			}
		}

		protected virtual void OnSubTaskAdd(DailyTaskSubEventItem subTask)
		{
			var popup = subTask.GetSpecialEventPopup() as UIDailySubTaskPopup;
			if (popup && !subTasks.Contains(popup))
			{
				popup.Init(subTask);
				popup.transform.SetParent(subTaskRoot, false);
				popup.ParentWindow = this;
				popup.transform.SetSiblingIndex(lastSiblingIndex);
				OnWindowOpen += popup.OpenWindow;
				OnWindowClosed += popup.CloseWindow;
				subTasks.Add(popup);


				if (subTask.IsReadyToStart() && eventItem.SubTaskAutoStart)
				{
					eventItem.StartSubTask(subTask);
				}

				popup.OpenWindow();
			}
		}

		protected virtual void SortSubTaskPopups()
		{
			for (int i = 0; i < subTasks.Count; i++)
			{
				var popup = subTasks[i];
				var index = eventItem.RuntimeActiveTasks.IndexOf(popup.EventItem);
				popup.transform.SetSiblingIndex(index);
			}
		}
		
		protected override void UpdateTimerText()
		{
			// Negative remaining time is clamped to zero, which then shows as zero minutes.
			var seconds = GetSecondsLeft();
			seconds = seconds >= 0 ? seconds : 0;
			if (seconds >= 0)
			{
				TimeSpan timeSpan = new TimeSpan(0, 0, seconds);
				int days = timeSpan.Days;
				int hours = timeSpan.Hours;
			
				// Only the largest nonzero unit is shown: 90,000 seconds is 1 day 1 hour and shows
				// just the day count, 3,700 seconds shows 1 hour, and anything under an hour shows
				// minutes.
				if (days != 0)
				{
					string daysFormat = Language.Get("TimerFormat.OnlyDays", "Common");
					timerTextElement.text = string.Format(daysFormat, days);
					return;
				} 
				if (hours != 0)
				{
					string hoursFormat = Language.Get("TimerFormat.OnlyHours", "Common");
					timerTextElement.text = string.Format(hoursFormat, hours);
					return;
				} 

				string minutesFormat = Language.Get("TimerFormat.OnlyMinutes", "Common");
				timerTextElement.text = string.Format(minutesFormat, timeSpan.Minutes);
			}
		}

		public void OnPlayButtonClick()
		{
			CloseWindow();
			UIGameWindow uigameWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");
			uigameWindow.OnStartMatch3ButtonClick();
		}
	}
}
