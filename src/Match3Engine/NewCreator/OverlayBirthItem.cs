/*
 * Overlay rule that shows its view on cells whose birth flag is set.
 */
using UnityEngine;

namespace Match3Engine.NewCreator
{
    [CreateAssetMenu(menuName = "Match3Creator/Overlay/Birth")]
    public class OverlayBirthItem : OverlayItem
    {
        public override bool Need(Match3Level.CellData cellData)
        {
            return cellData.birth;
        }
    }
}
