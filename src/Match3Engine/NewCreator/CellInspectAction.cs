/*
 * Opens the inspect popup for the target cell. It changes no cell and carries the IWithoutUndo and
 * IWithoutReload markers.
 */
using UnityEngine;

namespace Match3Engine.NewCreator
{
    [CreateAssetMenu(menuName = CreatorConstants.CREATE_ACTION_MENU + "CellInspectAction")]
    public class CellInspectAction : CellAction, IWithoutUndo, IWithoutReload
    {
        public override void DoAction()
        {
            InspectPopup popup = InspectPopup.GetInstance();
            popup.Init(_levelData.levelData[_x, _y]);
        }
    }
}
