/*
 * Overlay rule matching cells whose animal id is not -1 or that have an animal inside.
 */
using UnityEngine;

namespace Match3Engine.NewCreator
{
    [CreateAssetMenu(menuName = "Match3Creator/Overlay/HAValues")]
    public class OverlayHAItem : OverlayItem
    {
        public override bool Need(Match3Level.CellData cellData) => cellData.hA.animalId != -1 || cellData.hA.animalInside;
    }
}
