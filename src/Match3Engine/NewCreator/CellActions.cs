/*
 * Runs a list of actions in array order against one cell.
 */
using UnityEngine;

namespace Match3Engine.NewCreator
{
    [CreateAssetMenu(fileName = "Actions", menuName = CreatorConstants.CREATE_ACTION_MENU + "CellActions")]
    public class CellActions : CellAction
    {
        [Expanded()]
        public BaseAction[] actions;
        
        public override void DoAction()
        {
            // Each child that takes a cell target is retargeted just before it runs, so it acts on
            // this action's cell. Other children run as they are.
            for (int i = 0; i < actions.Length; i++)
            {
                if (actions[i] is ICellAction)
                {
                    (actions[i] as ICellAction).SetTarget(_levelData, _x, _y);
                }
                actions[i].DoAction();
            }
        }
    }
}
