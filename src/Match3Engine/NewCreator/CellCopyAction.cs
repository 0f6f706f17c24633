/*
 * Stores a DeepClone of the target cell in cellData for a paste action to read later. It changes
 * no cell and carries the IWithoutUndo marker.
 */
using UnityEngine;

namespace Match3Engine.NewCreator
{
    [CreateAssetMenu(menuName = CreatorConstants.CREATE_ACTION_MENU + "CellCopyAction")]
    public class CellCopyAction : CellAction, IWithoutUndo
    {
        public Match3Level.CellData cellData;
        public override void DoAction()
        {
            cellData = _levelData.levelData[_x, _y].DeepClone<Match3Level.CellData>();
        }
    }
}
