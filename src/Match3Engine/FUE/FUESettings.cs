/*
 * Asset that stores the FUEItem list and looks items up by key or by level condition. It also
 * reports the highest configured level for a key.
 */
using System.Collections.Generic;
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace Match3Engine.FUE
{
    [CreateAssetMenu(menuName = "Settings/FUE/FUESettings")]
    public class FUESettings : ScriptableObject
    {
        public bool disableFUE;
        
        [HideInInspector]
        public List<FUEItem> settings = new List<FUEItem>();

        public bool DisableFUE => false;

        public FUEItem GetFUE(string key)
        {
            // Returns the first item with that key, or null when none has it.
            return settings.Find(x => x.key == key);
        }

        public FUEItem GetFUE(int level, Match3Type match3Type, string match3Key)
        {
            return settings.Find(x =>
            {
                // This overload matches only steps whose abGroup is null or empty, so steps
                // assigned to an A/B group are ignored here.
                var condition = x.steps.Find(y => y.condition.match3Level == level && y.condition.match3Type == match3Type && y.condition.match3TypeKey == match3Key && string.IsNullOrEmpty(y.condition.abGroup));
                return condition != null;
            });
        }

        public FUEItem GetFUE(int level, Match3Type match3Type, string match3Key, string abGroup)
        {
            return settings.Find(x =>
            {
                // Unlike the three-argument overload, abGroup must equal the given value exactly;
                // passing null matches only steps whose group is null.
                var condition = x.steps.Find(y => y.condition.match3Level == level && y.condition.match3Type == match3Type && y.condition.match3TypeKey == match3Key && y.condition.abGroup == abGroup);
                // An item qualifies when any one of its steps matches, and the first qualifying
                // item in the list is returned.
                return condition != null;
            });
        }

        /// <summary>
        /// Returns the highest match3Level among the item's steps. It returns -1
        /// for an unknown key and 0 when the item has no steps.
        /// </summary>
        public int GetMaxFUElevel(string key)
        {
            var fue = settings.Find(x => x.key == key);
            if (fue == null)
            {
                return -1;
            }
            // The maximum starts at 0, so negative levels never raise it; for step levels 3, 7 and
            // 5 the loop returns 7.
            int maxFueLevel = 0;
            for (var i = 0; i < fue.steps.Count; i++)
            {
                if (fue.steps[i].condition.match3Level > maxFueLevel)
                {
                    maxFueLevel = fue.steps[i].condition.match3Level;
                }
            }
            return maxFueLevel;
        }
    }

    [NodeGroup("FUE")]
    public class FUESettingsItem : FUEItem
    {
    }
}
