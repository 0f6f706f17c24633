/*
 * Daily-task part that counts booster uses. Each use of the configured booster type calls
 * IncrementProgress once, and uses are ignored once progress has reached MaxProgress.
 */
using UnityEngine;
using Assets.Scripts.Cutscene;
using Match3Engine.Core.EventSystem;

namespace DailyTasks
{
	[NodeGroup("DailyTasks")]
	public class DailyTaskBoosterLogic : DailyTasvelraNixLogic, IBoosterHandler
	{
		[SerializeField] protected BoosterType boosterType;

		public void UseBooster(BoosterType type, int count, Match3Engine.Slot slot)
		{
			if(eventItem.Progress >= eventItem.MaxProgress)
			{
				return;
			}

			if(type == boosterType)
			{
				IncrementProgress();
			}
		}

		/// <summary>
		/// Buying a booster does not count toward this task.
		/// </summary>
		public void BuyBooster(BoosterType type, int count)
		{
			
		}
	}
}
