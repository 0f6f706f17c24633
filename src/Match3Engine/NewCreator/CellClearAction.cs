/*
 * Replaces the target cell with a newly constructed cell data. The grid is indexed row first, as
 * lines[y].cells[x].
 */
using UnityEngine;

namespace Match3Engine.NewCreator
{
    [CreateAssetMenu(menuName = CreatorConstants.CREATE_ACTION_MENU + "CellClear")]
    public class CellClearAction : CellAction
    {
        public override void DoAction()
        {
            _levelData.levelData.lines[_y].cells[_x] = new Match3Level.CellData();
        }
    }
}
