/*
 * Sends a quest-completed analytics event when an analytics controller exists, describing the
 * quest, its line, price, currency balance and any customized building, then finishes.
 */
using System.Collections.Generic;
using Assets.Scripts.Core;
using Assets.Scripts.Quests;

namespace Assets.Scripts.Cutscene
{

	[NodeGroup("Analytics")]
	public class TrackQuestCompletedNode : ActionNode
	{
		public string QuestID;
		public Quest quest;
		public bool UseParentQuest;

		public override void Start()
		{
			base.Start();
			TrackQuestCompleted();
			Finish();
		}

		public override void ForceFinish()
		{
			base.ForceFinish();
			TrackQuestCompleted();
		}

		private void TrackQuestCompleted()
		{
			if(!AnalyticsController.HasInstance) return;
			// Without an assigned quest the parent quest is used and kept in the field for later
			// calls.
			if(quest == null)
			{
				quest = ParentQuest;
			}

			var pack = quest.GetCurrentPack();
			var isLastQuestInLine = false;

			if(pack != null)
			{
				// True when the current pack has no quest left available; with no pack it stays
				// false.
				isLastQuestInLine = !pack.AnyAvailableQuest();
			}

			// currencyBalance gets a copy of the stored currency dictionary; customizationId joins
			// building name and skin with an underscore, or is null without a building.
			DTOQuest data = new DTOQuest()
			{
				taskId = quest.Id,
				taskType = quest.QuestLine,
				taskActionId = "passed",
				currencySpent = quest.PriceCurrency,
				locationUnlocked = isLastQuestInLine,
				currencyBalance = new Dictionary<int, int>(StorageController.Instance.Progress.Currency),
                customizationId = quest.customizedBuilding == null ? 
                    null : 
                    string.Format("{0}_{1}",quest.customizedBuilding.buildingName,quest.customizedBuilding.CurrentSkin)
			};

			AnalyticsController.Instance.Call<IQuestHandler>(x => x.QuestComplete(data));
		}
	}
}
