/*
 * Input action whose template is set, each time the asset is enabled, to a DeepClone of
 * presetCellData, so template edits are made on that copy.
 */
using UnityEngine;

namespace Match3Engine.NewCreator
{
    [CreateAssetMenu(menuName = CreatorConstants.CREATE_ACTION_MENU + "CellFieldsPresetAction (Input)")]
    public class CellFieldsPresetAction : CellFieldsInputAction
    {
        public Match3Level.CellData presetCellData = new Match3Level.CellData();

        protected void OnEnable()
        {
            cellData = presetCellData.DeepClone<Match3Level.CellData>();
        }
    }
}
