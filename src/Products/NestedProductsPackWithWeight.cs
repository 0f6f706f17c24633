/*
 * Nested pack that keeps its child packs in a WeightedList for weighted random picking. The list
 * is rebuilt from the serialized children when the asset is enabled.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Products
{
    /// <summary>
    /// Probability pack, gives only one random pack child 
    /// </summary>
    [CreateAssetMenu(menuName = "Products/Packs/NestedProductsPackWithWeight")]
    public class NestedProductsPackWithWeight : NestedProductsPack<ProductsPackWithWeight>
    {
        protected WeightedList<ProductsPackWithWeight> m_WeightedPacks = new WeightedList<ProductsPackWithWeight>();

        public WeightedList<ProductsPackWithWeight> WeightedPacks
        {
            get
            {
                return m_WeightedPacks;
            }
        }

        void OnEnable()
        {
            // Clearing first keeps a second enable from adding the children twice.
            m_WeightedPacks.Clear();
            m_WeightedPacks.AddRange (m_ChildPacks);
        }
    }
}
