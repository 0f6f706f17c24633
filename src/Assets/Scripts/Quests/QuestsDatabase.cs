using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Quests
{
    /// <summary>
    /// What the quests of a main scene change on the map, so an old save can be brought in line
    /// with its quest states (RepairSaveManager): the buildings each quest builds, the characters,
    /// animal areas and waypoints its completion brings, and the characters whose culling it
    /// switches.
    /// </summary>
    [CreateAssetMenu(menuName = "Settings/QuestsDatabase")]
    public class QuestsDatabase : ScriptableObject
    {
        /// <summary>
        /// A building a quest changes: to a progress skin, or (no progress skin) made
        /// customizable. isAvailableBuilding entries apply while the quest is available, the
        /// others once it is complete.
        /// </summary>
        [Serializable]
        public class QuestBuilding
        {
            public string name;
            public string progressSkin;
            public bool isAvailableBuilding;
        }

        [Serializable]
        public class QuestInfo
        {
            public string id;
            public List<QuestBuilding> buildings = new List<QuestBuilding>();
        }

        /// <summary>
        /// A character placed in the scene once the quest is complete.
        /// </summary>
        [Serializable]
        public class CharacterQuest
        {
            public string questKey;
            public string characterName;
            public Vector3 position;
        }

        /// <summary>
        /// A journal animal area unlocked by the quest.
        /// </summary>
        [Serializable]
        public class AreaQuest
        {
            public string questKey;
            public string areaKey;
        }

        /// <summary>
        /// A waypoint switched off (or on again) once the quest is complete.
        /// </summary>
        [Serializable]
        public class DisabledWaypoint
        {
            public string questKey;
            public string systemName;
            public string pointName;
            public bool disable;
        }

        /// <summary>
        /// A character whose culling is switched off (or on again) once the quest is complete.
        /// </summary>
        [Serializable]
        public class DisabledCulling
        {
            public string questKey;
            public string characterName;
            public bool disable;
        }

        public List<QuestInfo> quests = new List<QuestInfo>();
        public List<CharacterQuest> characterQuests = new List<CharacterQuest>();
        public List<AreaQuest> animalQuests = new List<AreaQuest>();
        public List<DisabledWaypoint> disabledWaypoints = new List<DisabledWaypoint>();
        public List<DisabledCulling> disabledCulling = new List<DisabledCulling>();

        /// <summary>
        /// The highest main match-3 level an old save may reach when its Materials levels are
        /// merged into the main line.
        /// </summary>
        public int match3LevelCap;
    }
}
