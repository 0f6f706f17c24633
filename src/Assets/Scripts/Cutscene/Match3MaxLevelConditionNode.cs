/*
 * Compares the player's current match-3 level for a mode and key against the maximum level from
 * game settings, refreshed on each Update. Any other CompareType leaves _state unchanged.
 */
using System;
using Match3Engine;

namespace Assets.Scripts.Cutscene
{
    [Serializable]
    [NodeGroup("Match3")]
    public class Match3MaxLevelConditionNode : ConditionNode
    {
        public Match3Type match3Type;
        public CompareType CompareType;
        public string match3Key = string.Empty;
        public override void Update()
        {
            // The two level lookups take the mode and the key in opposite order.
            int maxLevel = ResourceManager.GetGameSettings().GetMaxMatch3Level(match3Type, match3Key);
            // Greater includes equal, so reaching the maximum level counts as Greater.
            if (CompareType == CompareType.Equal)
            {    
                _state = maxLevel == GameController.Instance.GetMatch3Level(match3Key, match3Type);
            }
            else if (CompareType == CompareType.Greater)
            {                
                _state = maxLevel <= GameController.Instance.GetMatch3Level(match3Key, match3Type);
            }
            else if (CompareType == CompareType.Less)
            {                
                // Less passes while the player is still below the maximum; for example, with a
                // maximum of 50, level 49 passes and 50 fails.
                _state = maxLevel > GameController.Instance.GetMatch3Level(match3Key, match3Type);
            }
        }
    }
}
