/*
 * Cutscene action that sends a quest-completed analytics event and completes at once. ForceFinish
 * sends the same event, so a skipped action is still tracked. Nothing is sent when no
 * AnalyticsController instance exists.
 */
using System;
using Assets.Scripts.Core;
using Assets.Scripts.Quests;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    class ActionTrackQuestCompleted : ActionBase
    {
        public override void Start()
        {
            base.Start();
            TrackQuestCompleted();
            Finish();
        }

        public override void Finish()
        {
            base.Finish();
        }

        public override void ForceFinish()
        {
            base.ForceFinish();
            TrackQuestCompleted();
        }

        private void TrackQuestCompleted()
        {
            if (MonoSingleton<AnalyticsController>.HasInstance)
            {
                var pack = ParentQuest.GetCurrentPack();
                bool locationUnlocked = false;

                // The location counts as unlocked when the quest's current pack has no available
                // quest left; with no pack it stays false.
                if(pack != null)
                    locationUnlocked = !pack.AnyAvailableQuest();

                // The currency balance is copied into a new dictionary, so later changes to stored
                // progress do not alter the tracked data.
                TrackQuestData trackData = new TrackQuestData
                {
                    taskId = ParentQuest.Id,
                    taskType = ParentQuest.QuestLine,
                    taskActionId = "passed",
                    currencySpent = ParentQuest.PriceCurrency,
                    locationUnlocked = locationUnlocked,
                    currencyBalance = new System.Collections.Generic.Dictionary<int, int>(MonoSingleton<StorageController>.Instance.Progress.Currency)
                };

                MonoSingleton<AnalyticsController>.Instance.TrackQuestComplete(trackData);
            }
        }
    }
}
