/*
 * Node holding an FUE key, a repeat flag and per-level steps; GetMechanic returns the mechanic of
 * the first step whose condition matches the given match3 type and key.
 */
using Assets.Scripts.Cutscene;
using System.Collections.Generic;

namespace Match3Engine.NewFUE
{
    public class FUEItem : Node
    {
        public string key;
        public bool shouldRepeat;
        public List<FUELevel> steps = new List<FUELevel>(); 

        public FUEMechanic GetMechanic(Match3Type match3Type, string match3TypeKey)
        {
            return steps.Find(x => x.condition.match3Type == match3Type && x.condition.match3TypeKey == match3TypeKey).mechanic;
        }
    }
}
