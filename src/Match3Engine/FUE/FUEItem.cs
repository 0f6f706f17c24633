/*
 * An FUEItem pairs a key with steps, and each step links a level condition to the mechanic to play
 * when that condition holds.
 */
using System.Collections.Generic;
using Assets.Scripts.Cutscene;


namespace Match3Engine.FUE
{
    public class FUEItem : Node
    {
        public string key;
        public bool shouldRepeat = false;
        public List<FUELevel> steps = new List<FUELevel>();
        public FUEMechanic dynamicMechanic;

        public FUEMechanic GetMechanic(int level, Match3Type match3Type, string match3TypeKey, string abGroup)
        {
            // All four fields must match exactly and List.Find returns the first such step, so a
            // null abGroup does not match an empty one.
            var condition = steps.Find(x => x.condition.match3Type == match3Type && x.condition.match3TypeKey == match3TypeKey && x.condition.match3Level == level && x.condition.abGroup == abGroup);
            // Yields null when no step matches.
            return condition == null ? null : condition.mechanic;
        }
    }

    [System.Serializable]
    public class FUELevel
    {
        public LevelCondition condition;
        public FUEMechanic mechanic;
    }
}
