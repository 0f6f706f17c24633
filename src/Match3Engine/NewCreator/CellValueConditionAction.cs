/*
 * Runs the nested action only when the condition accepts the target cell.
 */
using UnityEngine;

namespace Match3Engine.NewCreator
{
    [CreateAssetMenu(fileName = "ConditionAction", menuName = CreatorConstants.CREATE_ACTION_MENU + "CellValueConditionAction")]
    public class CellValueConditionAction:CellAction
    {
        public CellCondition condition;
        
        [Expanded()]
        public BaseAction action;

        public override void DoAction()
        {
            // The condition sees the cell before the nested action changes it. A nested cell
            // action is first retargeted to the same coordinates.
            if (condition.Need(_levelData.levelData[_x, _y]))
            {

                if (action is ICellAction)
                {
                    (action as ICellAction).SetTarget(_levelData, _x, _y);
                }
                action.DoAction();
            }
        }
    }
}
