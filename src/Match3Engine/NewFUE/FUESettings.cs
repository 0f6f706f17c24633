/*
 * Settings asset listing FUE items; GetFUE returns the first item with any step whose condition
 * matches the level, match3 type and key, or null.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Match3Engine.NewFUE
{
    [CreateAssetMenu(menuName = "Settings/FUE/FUESettings")]
    public class FUESettings : ScriptableObject
    {
        /// <summary>
        /// Always returns false, whatever the serialized disableFUE field holds.
        /// </summary>
        public bool DisableFUE
        {
            get
            {
                return false;
            }
        }

        public FUEItem GetFUE(int level, Match3Type match3Type, string match3Key)
        {
            return settings.Find(x => x.steps.Find(y => y.condition.match3Level == level && y.condition.match3Type == match3Type && y.condition.match3TypeKey == match3Key) != null);
        }

        public bool disableFUE;
        [HideInInspector]
        public List<FUEItem> settings = new List<FUEItem>();
    }

}
