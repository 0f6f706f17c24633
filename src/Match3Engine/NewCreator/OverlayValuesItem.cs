/*
 * Overlay rule that needs every listed condition to hold and stops at the first failure; an empty
 * list matches every cell.
 */
using UnityEngine;

namespace Match3Engine.NewCreator
{
    [CreateAssetMenu(menuName = "Match3Creator/Overlay/Values")]
    public class OverlayValuesItem : OverlayItem
    {
        public CellCondition[] conditions;

        public override bool Need(Match3Level.CellData cellData)
        {
            for (int i = 0; i < conditions.Length; i++)
            {
                if (conditions[i].Need(cellData) == false)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
