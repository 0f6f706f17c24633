/*
 * Serializable data that lists tutorials with level conditions and step field names, plus a
 * storage asset that finds the first tutorial whose conditions match a level, type and key.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    [System.Serializable]
    public class FUEMatch3Condition
    {
        public Match3Type match3Type;
        public int level;
        [Tooltip("Match3Type.Default, field is empty")]
        public string match3Key = string.Empty;
        public List<string> stepFieldNames = new List<string>();
    }

    [System.Serializable]
    public class FUEMatch3Data
    {
        public string name;
        public bool quenue;
        public List<FUEMatch3Condition> conditions = new List<FUEMatch3Condition>();

        public virtual FUEMatch3Condition GetMatch3FUE(int level, Match3Type match3Type, string match3Key = "")
        {
            // The key defaults to an empty string and must match exactly, so a condition whose key
            // is null does not match the default.
            return conditions.Find(x => x.level == level && x.match3Type == match3Type && x.match3Key == match3Key);
        }
    }

    [CreateAssetMenu(menuName = "FUE/Storage")]
    [System.Serializable]
    public class FueMatch3Storage : ScriptableObject
    {
        public bool disableFUE;
        public List<FUEMatch3Data> fues = new List<FUEMatch3Data>();

        /// <summary>
        /// Production builds always report false, so only non-production builds follow disableFUE.
        /// </summary>
        public bool Disable => ResourceManager.GetGeneralSettings().IsProductionBuild() ? false : disableFUE;

        public FUEMatch3Data GetFUE(int level, Match3Type match3Type, string match3Key)
        {
            // Returns the first tutorial that has any matching condition, or null when none does.
            return fues.Find(x => { return x.conditions.Find(y => y.level == level && y.match3Type == match3Type && y.match3Key == match3Key) != null; });
        }
    }
}
