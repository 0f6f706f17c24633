/*
 * Daily-task part that adds one to progress for each completed level until MaxProgress is reached,
 * and records progress at the start of each level.
 */
using UnityEngine;
using Assets.Scripts.Cutscene;
using InGameEvents;

namespace DailyTasks
{
	[NodeGroup("DailyTasks")]
	public class DailyTaskCompleteLevelLogic : CoreTaskLogicEventPart
	{
		protected DailyTaskSubEventItem eventItem;

		public override void OnInit()
		{
			eventItem = (DailyTaskSubEventItem)EventItem;
		}

		public override void StartLevel()
		{
			base.StartLevel();
			// Keeps the value from before the level, so later code can compare it with progress
			// after the level.
			eventItem.ProgressBeforeLevel = eventItem.Progress;
		}

		public override void CompleteLevel()
		{
			// Returns before base.CompleteLevel, so a finished task also skips the base completion
			// handling.
			if (eventItem.Progress >= eventItem.MaxProgress)
			{
				return;
			}

			base.CompleteLevel();

			eventItem.Progress += 1;
		}
	}
}
