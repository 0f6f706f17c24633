using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Assets.Scripts.Quests
{
    /// <summary>
    /// A set of quests read from one element of quests.xml (a day of a chapter, an event pack, an
    /// animal area), with the quest groups they form. The element carries id and name attributes,
    /// a quests element with the quest elements, and optionally a groups element whose group
    /// elements give a group's reward pack: &lt;group id="g1" reward="PackName"/&gt;.
    /// </summary>
    public abstract class BaseQuestPack
    {
        public string Id { get; protected set; }
        public string Name { get; protected set; }
        public string locationID;

        public Dictionary<string, Quest> Quests = new Dictionary<string, Quest>();
        public Dictionary<string, QuestGroup> QuestGroups = new Dictionary<string, QuestGroup>();

        private readonly Dictionary<string, string> _groupRewards = new Dictionary<string, string>();

        /// <summary>
        /// A pack read from the element; null when it has no id.
        /// </summary>
        public static T Create<T>(XmlReader reader) where T : BaseQuestPack, new()
        {
            T pack = new T();
            pack.ReadXml(reader);
            return string.IsNullOrEmpty(pack.Id) ? null : pack;
        }

        public virtual void ReadXml(XmlReader reader)
        {
            reader.MoveToContent();
            Id = reader.GetAttribute("id");
            Name = reader.GetAttribute("name") ?? string.Empty;
            while (reader.Read())
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                if (reader.Name == "quests")
                {
                    ReadQuests(reader.ReadSubtree());
                }
                else if (reader.Name == "groups")
                {
                    ReadGroups(reader.ReadSubtree());
                }
            }
        }

        public virtual void ReadQuests(XmlReader reader)
        {
            while (reader.ReadToFollowing("quest"))
            {
                Quest quest = Quest.ReadXml(reader.ReadSubtree(), this);
                if (quest != null)
                {
                    AddQuest(quest);
                }
            }
        }

        private void ReadGroups(XmlReader reader)
        {
            while (reader.ReadToFollowing("group"))
            {
                string groupId = reader.GetAttribute("id");
                if (string.IsNullOrEmpty(groupId))
                {
                    continue;
                }

                _groupRewards[groupId] = reader.GetAttribute("reward");
                QuestGroup group;
                if (QuestGroups.TryGetValue(groupId, out group))
                {
                    group.RewardPackName = _groupRewards[groupId];
                }
            }
        }

        /// <summary>
        /// Adds the quest and puts it into its group, making the group on its first quest.
        /// </summary>
        protected void AddQuest(Quest quest)
        {
            Quests.Add(quest.Id, quest);

            QuestGroup group;
            if (!QuestGroups.TryGetValue(quest.GroupId, out group))
            {
                string reward;
                _groupRewards.TryGetValue(quest.GroupId, out reward);
                group = new QuestGroup(quest.GroupId, this, reward);
                QuestGroups.Add(quest.GroupId, group);
            }

            group.AddQuest(quest);
        }

        /// <summary>
        /// Groups with a quest the player can start or is doing.
        /// </summary>
        public List<QuestGroup> GetAvailableQuestGroups()
        {
            return QuestGroups.Values.Where(x => x.GetAvalailableQuest() != null).ToList();
        }

        public List<QuestGroup> GetCompletedQuestGroups()
        {
            return QuestGroups.Values.Where(x => x.IsCompleted()).ToList();
        }

        public List<Quest> GetAvailableQuests()
        {
            return Quests.Values.Where(x => x.Status == Quest.State.Available || x.Status == Quest.State.Building).ToList();
        }

        public int GetAvailableQuestsCount()
        {
            return GetAvailableQuests().Count;
        }

        public int GetTotalQuestsCount()
        {
            return Quests.Count;
        }

        public int GetCompletedQuestsCount()
        {
            return Quests.Values.Count(x => x.Status == Quest.State.Complete);
        }

        public bool AnyAvailableQuest()
        {
            return Quests.Values.Any(x => x.Status == Quest.State.Available || x.Status == Quest.State.Building);
        }
    }
}
