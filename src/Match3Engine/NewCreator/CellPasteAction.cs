/*
 * Replaces the target cell with a DeepClone of the cell last captured by the linked copy action.
 * It does nothing while that capture is null.
 */
using UnityEngine;

namespace Match3Engine.NewCreator
{
    [CreateAssetMenu(menuName = CreatorConstants.CREATE_ACTION_MENU + "CellPasteAction")]
    public class CellPasteAction : CellAction
    {
        public CellCopyAction copyAction;
        public override void DoAction()
        {
            if (copyAction.cellData != null)
            {
                _levelData.levelData.lines[_y].cells[_x] = copyAction.cellData.DeepClone<Match3Level.CellData>();
            }
        }
    }
}
