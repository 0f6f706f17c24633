/*
 * Match3 fail condition: when the session logic is a CollectLevelLogic, Update compares its fail
 * count with failNumber using compareType. Any other logic, or none, leaves _state unchanged.
 */
using Match3Engine;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    [NodeGroup("Match3")]
    public class OutOfMovesFailNumberCondition : ConditionNode
    {
        public int failNumber;
        public CompareType compareType;

        public override void Update()
        {
            var match3 = SessionAssistant.logic as CollectLevelLogic;
            if (match3 != null)
            {
                _state = match3 != null && compareType.Compare(match3.FailsCount, failNumber);
            }
            
        }
    }
}
