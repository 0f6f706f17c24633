/*
 * Keeps a daily-task event's notification badge in sync: Init subscribes to the item's sub-task
 * start and end events, each of which reruns OnUpdateEvent, and OnDestroy removes those
 * subscriptions.
 */
using UnityEngine;

namespace DailyTasks
{
	public class UIDailyTaskEventNotification : UIEventNotification
	{
		protected DailyTaskEventItem eventItem;
		
		[SerializeField] protected GameObject notificaitonObject;
		
		public override void Init(InGameEvents.EventItem item)
		{
			eventItem = (DailyTaskEventItem)item;
			eventItem.OnSubTaskStart += OnSubTaskStart;
			eventItem.OnSubTaskEnd += OnSubTaskEnd;
			base.Init(item);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			eventItem.OnSubTaskStart -= OnSubTaskStart;
			eventItem.OnSubTaskEnd -= OnSubTaskEnd;
		}

		protected virtual void OnSubTaskEnd(DailyTaskSubEventItem subTask)
		{
			OnUpdateEvent();
		}

		protected virtual void OnSubTaskStart(DailyTaskSubEventItem subTask)
		{
			OnUpdateEvent();
		}

		protected override void OnUpdateEvent()
		{
			base.OnUpdateEvent();
			if (notificaitonObject)
			{
				// TrueForAll is true for an empty list, so with no active sub-tasks the badge
				// stays hidden; it shows once any sub-task is done, ready to start or expired.
				var active = !eventItem.RuntimeActiveTasks.TrueForAll(x => !x.IsDone() && !x.IsReadyToStart() && !x.IsExpired());
				notificaitonObject.SetActive(active);
			}
		}
	}
}
