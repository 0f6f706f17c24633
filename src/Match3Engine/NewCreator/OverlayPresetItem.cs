/*
 * Overlay rule matching cells that have preset chips and whose loop flag equals this asset's, so
 * looped and unlooped cells can be marked apart.
 */
using UnityEngine;

namespace Match3Engine.NewCreator
{
    [CreateAssetMenu(menuName = "Match3Creator/Overlay/PresetChips")]
    public class OverlayPresetItem : OverlayItem
    {
        public bool loop;

        public override bool Need(Match3Level.CellData cellData)
        {
            return cellData.PresetChipSettings.presetChips.Length > 0 &&
                cellData.PresetChipSettings.loop == loop;
        }
    }
}
