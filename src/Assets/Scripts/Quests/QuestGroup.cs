using System.Collections.Generic;
using Assets.Scripts.Core;

namespace Assets.Scripts.Quests
{
    /// <summary>
    /// Quests shown as one journal entry, one after another (the "guests" of the group), with an
    /// optional reward pack for finishing the group.
    /// </summary>
    public class QuestGroup
    {
        private readonly BaseQuestPack _pack;
        private readonly List<Quest> _quests = new List<Quest>();

        public QuestGroup(string groupId, BaseQuestPack pack, string rewardPackName)
        {
            GroupId = groupId;
            _pack = pack;
            RewardPackName = rewardPackName;
        }

        public string GroupId { get; private set; }

        public string RewardPackName { get; set; }

        /// <summary>
        /// The id of the journal header the group is shown under: the event pack or animal area;
        /// empty for the quests of a day.
        /// </summary>
        public string PackId
        {
            get { return _pack is Day ? string.Empty : _pack.Id; }
        }

        public List<Quest> Quests
        {
            get { return _quests; }
        }

        public void AddQuest(Quest quest)
        {
            _quests.Add(quest);
        }

        /// <summary>
        /// The first quest of the group the player can start or is doing; null when there is none.
        /// </summary>
        public Quest GetAvalailableQuest()
        {
            return _quests.Find(x => x.Status == Quest.State.Available || x.Status == Quest.State.Building);
        }

        /// <summary>
        /// The available quest, only while the group's event pack runs.
        /// </summary>
        public Quest GetAvalailableEventsQuest()
        {
            EventPack eventPack = _pack as EventPack;
            if (eventPack == null || !eventPack.IsRunning)
            {
                return null;
            }

            return GetAvalailableQuest();
        }

        public int GetGuestsCount()
        {
            return _quests.Count;
        }

        public int GetCompletedGuestsCount()
        {
            return _quests.FindAll(x => x.Status == Quest.State.Complete).Count;
        }

        public bool IsSingleQuestGroup()
        {
            return _quests.Count == 1;
        }

        public bool IsCompleted()
        {
            return GetCompletedGuestsCount() == _quests.Count;
        }

        /// <summary>
        /// The reward is due when only the last quest of the group is left.
        /// </summary>
        public bool IsReadyForReward()
        {
            return GetRewardPack() != null && GetCompletedGuestsCount() >= _quests.Count - 1;
        }

        /// <summary>
        /// The pack named by the group's reward, from the game's product packs; null without one.
        /// </summary>
        public Products.ProductsPack GetRewardPack()
        {
            if (string.IsNullOrEmpty(RewardPackName) || !GameController.HasInstance)
            {
                return null;
            }

            return MonoSingleton<GameController>.Instance.ProductPackStorage.GetPack<Products.ProductsPack>(RewardPackName);
        }
    }
}
