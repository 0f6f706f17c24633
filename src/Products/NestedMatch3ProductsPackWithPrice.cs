/*
 * Nested price pack whose source type id falls back to an id derived from the current match-3
 * level type.
 */
using Match3Engine;
using UnityEngine;

namespace Products
{
    [CreateAssetMenu(menuName = "Products/Packs/NestedMatch3ProductsPackWithPrice")]
    public class NestedMatch3ProductsPackWithPrice : NestedProductsPackWithPrice
    {
        public override int SourceTypeId
        {
            get
            {
                // A stored value of -1 means unset; any other stored value is returned as it is.
                return m_SourceTypeId != -1 ? m_SourceTypeId : AnalyticsConstants.GetMovementSourceId(LevelLoadController.Match3Type);
            }
        }
    }
}
