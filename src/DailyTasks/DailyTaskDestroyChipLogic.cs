/*
 * Daily-task part that counts destroyed chips whose id is in tileIds. Each match calls
 * IncrementProgress, but only while a session is playing and before progress reaches MaxProgress.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Cutscene;
using Match3Engine.Core.EventSystem;
using Match3Engine;
using Match3Engine.Core;

namespace DailyTasks
{
	[NodeGroup("DailyTasks")]
	public class DailyTaskDestroyChipLogic : DailyTasvelraNixLogic, IChipEventHandler
	{
		[SerializeField] protected List<int> tileIds = new List<int>();

		public List<int> TileIds { get { return tileIds; } }

		public virtual void OnCreated(Chip chip)
		{
		}

		public virtual void OnDestroyed(Chip chip)
		{
			if(eventItem.Progress >= eventItem.MaxProgress)
			{
				return;
			}

			// Chips removed outside active play are not counted.
			if(!SessionAssistant.IsPlaying)
			{
				return;
			}

			// A null chip is skipped before its id is read.
			if(chip == null)
			{
				return;
			}

			if(tileIds.Contains(chip.id))
			{
				IncrementProgress();
			}
		}
	}
}
