/*
 * Tracks a ladder of level rewards. Each reward entry has a level threshold, and AddProgress
 * raises the event item's counter by one. During UpdateEvent, any unreceived reward whose
 * threshold the counter has reached makes the event item show its popup. Received flags are stored
 * as a list of reward levels: Load marks matching entries after the base load, and Save appends
 * missing levels before the base save. OnInit caches the event item and must run before the
 * methods that use it.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Cutscene;
using static EventData;
using InGameEvents;
using Match3Engine;
using UnityEngine;

namespace LevelCompleteEvent
{
	[NodeGroup("LevelComplete")]
	public class LevelCompleteEventPart : RewardPart
	{
		#region data
		protected LevelCompleteEventItem m_LineEventItem;
        #endregion

        #region fields
        [SerializeField]
        private string rewardPopupName;

        [SerializeField]
        protected List<Match3EventData> match3Data = new List<Match3EventData>();

        [SerializeField] 
        protected List<AssetBundleUIChestObject> uiChests = new List<AssetBundleUIChestObject>();
        #endregion

        #region properties
        /// <summary>
        /// Builds a new list on every read. A null container gives a null entry at the same index,
        /// so indices stay aligned with the serialized list.
        /// </summary>
        public List<UIChest> UIChests
        {
            get
            {
                List<UIChest> uiChests = new List<UIChest>();
                for (int i = 0; i < this.uiChests.Count; i++)
                {
                    var container = this.uiChests[i];
                    var uiChest = container != null ? container.GetSource() : null;
                    uiChests.Add(uiChest);
                }

                return uiChests;
            }
        }

        public override bool IsAvailable
        {
            get
            {
                LevelCompleteEventItem eventItem = (LevelCompleteEventItem)EventItem;

                if (eventItem == null)
                {
                    return false;
                }

                // Available while at least one reward is unreceived. With an empty reward list,
                // Any returns false.
                return rewards.Any(x => x.Received == false);
            }
        }

		public bool IsActive
		{
            get
            {
                // True only when both the loaded match-3 type and the level key match a single
                // configured entry.
                return match3Data.FindIndex((x) => x.type == LevelLoadController.Match3Type && x.key == LevelLoadController.LevelKey) != -1;
            }
		}

        public bool IsAllLevelsCompleted()
        {
            // Reads the last reward entry, so the list is assumed to be ordered by level. An empty
            // list throws here.
            RewardEventData lastReward = rewards[rewards.Count - 1];
            return m_LineEventItem.CurrentLevel >= lastReward.level;
        }
        #endregion

        #region API
        public override void OnInit()
        {
            m_LineEventItem = (LevelCompleteEventItem)EventItem;
        }

        public void AddProgress()
        {
            m_LineEventItem.CurrentLevel += 1;
        }

        public override void Load(EventData.SEvent sEvent)
        {
            base.Load(sEvent);

            for (int i = 0; i < sEvent.rewards.Count; i++)
            {
                // A saved level with no matching reward is ignored. If two rewards share a level,
                // only the first is marked.
                int indexOf = rewards.FindIndex(x => x.level == sEvent.rewards[i]);
                if(indexOf > -1)
                {
                    rewards[indexOf].Received = true;
                }
            }
        }

        public override void Save(EventData.SEvent sEvent)
        {
            // Appends into the event's existing list instead of replacing it. The Contains check
            // keeps levels from being duplicated.
            List<int> savedRewards = sEvent.rewards;

            for (int j = 0; j < rewards.Count; j++)
            {
                if (rewards[j].Received == true)
                {
                    if (!savedRewards.Contains(rewards[j].level))
                    {
                        savedRewards.Add(rewards[j].level);
                    }
                }
            }

            base.Save(sEvent);
        }

        public override void UpdateEvent()
        {
            base.UpdateEvent();

            var rewardIndex = -1;
            if (IsNewRewardAvailable(out rewardIndex))
            {
                m_LineEventItem.ShowPopup();
            }
        }

        /// <summary>
        /// Returns the first unreceived reward, in list order, whose level is at or below the
        /// counter. For example, a counter of 3 with levels 2 and 4 gives index 0 if that reward is
        /// still unreceived.
        /// </summary>
        public bool IsNewRewardAvailable(out int index)
        {
            for (int i = 0; i < rewards.Count; i++)
            {
                RewardEventData reward = rewards[i];

                if (IsRewardReceived(i) == false)
                {
                    if (m_LineEventItem.CurrentLevel >= reward.level)
                    {
                        index = i;
                        return true;
                    }
                }
            }

            index = -1;
            return false;
        }

        public void ShowRewardPopup(int rewardIndex)
        {
            // With no popup name configured, nothing is shown and the reward stays unreceived.
            if (string.IsNullOrEmpty(rewardPopupName))
            {
                return;
            }

            UIBaseRewardPopup rewardPopup = MonoSingleton<UIMainController>.Instance.GetWindow<UIBaseRewardPopup>(rewardPopupName);
            rewardPopup.GiftsPack = rewards[rewardIndex].pack;

            rewardPopup.OpenPopup((PopupCallbackParameters parameters) =>
            {
                // The reward is marked received only when the popup calls back. The event item is
                // then updated and asked to show its popup again.
                ReceivedReward(rewardIndex);

                m_LineEventItem.UpdateEvent();
                m_LineEventItem.ShowPopup();
            }, false);
        }
        #endregion
    }
}
