/*
 * Daily-task part that counts completed quests from the configured quest lines. It registers with
 * EventManager in OnInit and unregisters on reset or end. If no quest from those lines is left to
 * take, it sets progress straight to MaxProgress so the task cannot stay stuck.
 */
using System.Collections.Generic;
using Assets.Scripts.Quests;
using Assets.Scripts.Quests.EventSystem;
using UnityEngine;
using Assets.Scripts.Core;
using Assets.Scripts.Core.EventSystem;
using EventManager = Assets.Scripts.Core.EventSystem.EventManager;
using Assets.Scripts.Cutscene;
using InGameEvents;
using System.Linq;

namespace DailyTasks
{
	[NodeGroup("DailyTasks")]
	public class DailyTaskCompleteQuestLogic : EventPart, Assets.Scripts.Quests.EventSystem.IQuestHandler
	{
		protected DailyTaskSubEventItem eventItem;
		[SerializeField] protected List<string> questLines = new List<string>();

		public override void OnInit()
		{
			eventItem = (DailyTaskSubEventItem)EventItem;

			// Registration lets CompleteQuest receive quest completions; OnReset and EndEvent undo
			// it.
			EventManager.AddHandler(this);

			// Runs at start-up too, so a player who has already used up every matching quest gets
			// the task completed at once.
			CheckAllQuestsCompleted();
		}

		public void CompleteQuest(Quest quest)
		{
			// A null quest or a finished task changes nothing.
			if(quest == null || eventItem.Progress >= eventItem.MaxProgress)
			{
				return;
			}

			if(!questLines.Contains(quest.QuestLine))
			{
				return;
			}

			eventItem.Progress += 1;

			// After each counted quest, checks again whether any matching quest remains.
			CheckAllQuestsCompleted();
		}

		/// <summary>
		/// Reused buffer that GetAllAvailableQuests fills, so no new list is made per check.
		/// </summary>
		private List<Quest> _cachedQuests = new List<Quest>();

		private bool IsAnyQuestAvailable()
		{
			// A quest whose Id equals the maxQuest setting does not count as available, even when
			// its line matches.
			string maxQuest = ResourceManager.GetGameSettings().maxQuest;
			MonoSingleton<QuestSystem>.Instance.GetAllAvailableQuests(ref _cachedQuests);
			for(int i = 0; i < _cachedQuests.Count; i++)
			{
				if(questLines.Contains(_cachedQuests[i].QuestLine) && _cachedQuests[i].Id != maxQuest)
				{
					return true;
				}
			}
			return false;
		}

		public void CheckAllQuestsCompleted()
		{
			if(!IsAnyQuestAvailable())
			{
				// Jumps progress to the cap instead of adding to it, e.g. from 2 of 5 to 5 of 5.
				eventItem.Progress = eventItem.MaxProgress;
			}
		}

		public override void OnReset()
		{
			base.OnReset();
			EventManager.RemoveHandler(this);
		}

		public override void EndEvent()
		{
			base.EndEvent();
			EventManager.RemoveHandler(this);
		}
	}
}
