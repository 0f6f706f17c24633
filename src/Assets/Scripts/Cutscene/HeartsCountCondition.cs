/*
 * Hearts condition: Update compares the heart count from GameController with HeartsCount, using
 * Equal, Greater or Less.
 */
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    public class HeartsCountCondition : ConditionNode
    {
        public int HeartsCount;
        public CompareType CompareType;

        public override void Update()
        {
            // Any other CompareType leaves _state unchanged. Example: 3 hearts, HeartsCount 5 and
            // Less give true.
            if (CompareType == CompareType.Equal)
            {
                _state = GameController.Instance.GetHearts() == HeartsCount;
            }
            else if (CompareType == CompareType.Greater)
            {
                _state = GameController.Instance.GetHearts() > HeartsCount;
            }
            else if (CompareType == CompareType.Less)
            {
                _state =  GameController.Instance.GetHearts() < HeartsCount;
            }
            
        }
    }
}
