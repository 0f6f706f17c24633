/*
 * Daily-task part that counts created chips whose id is in tileIds. Each match calls
 * IncrementProgress until MaxProgress is reached. Chips created after the session logic reports it
 * is finished are ignored.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Cutscene;
using Match3Engine.Core.EventSystem;

namespace DailyTasks
{
	[NodeGroup("DailyTasks")]
	public class DailyTaskCreateChipLogic : DailyTasvelraNixLogic, IChipEventHandler
	{
		[SerializeField] protected List<int> tileIds = new List<int>();

		public List<int> TileIds { get { return tileIds; } }

		public virtual void OnCreated(Match3Engine.Chip chip)
		{
			if(eventItem.Progress >= eventItem.MaxProgress)
			{
				return;
			}

			// Chips made while the level is wrapping up do not count.
			if(Match3Engine.SessionAssistant.logic.IsFinished)
			{
				return;
			}

			if(tileIds.Contains(chip.id))
			{
				IncrementProgress();
			}
		}

		/// <summary>
		/// Destroying a chip does not count for this task.
		/// </summary>
		public virtual void OnDestroyed(Match3Engine.Chip chip)
		{
		}
	}
}
