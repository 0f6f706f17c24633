/*
 * Match3 progress condition: Update fetches the player's level for the configured key and type
 * from GameController and compares it with LevelCount according to CompareType.
 */
using System;
using Match3Engine;

namespace Assets.Scripts.Cutscene
{
    [NodeGroup("Match3")]
    [Serializable]
    public class Match3LevelConditionNode : ConditionNode
    {
        public int LevelCount;
        public Match3Type match3Type;
        public CompareType CompareType;
        public string match3Key = string.Empty;

        public override void Update()
        {
            // A CompareType outside the three handled values leaves _state as it was.
            if (CompareType == CompareType.Equal)
            {
                _state = LevelCount == GameController.Instance.GetMatch3Level(match3Key, match3Type);
            }
            else if (CompareType == CompareType.Greater)
            {
                _state = LevelCount <= GameController.Instance.GetMatch3Level(match3Key, match3Type);
            }
            else if (CompareType == CompareType.Less)
            {
                _state = LevelCount > GameController.Instance.GetMatch3Level(match3Key, match3Type);
            }
        }
    }
}
