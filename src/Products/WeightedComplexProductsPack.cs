/*
 * Pack asset that copies its products into a weighted list each time the asset is enabled.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Products
{
    [CreateAssetMenu(menuName = "Products/Packs/WeightedComplexProductsPack")]
    public class WeightedComplexProductsPack : BaseGenericProductsPack<WeightedComplexProduct>
    {
        protected WeightedList<WeightedComplexProduct> m_WeightedProducts = new WeightedList<WeightedComplexProduct>();

        public WeightedList<WeightedComplexProduct> WeightedProducts
        {
            get { return m_WeightedProducts; }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Clearing first keeps repeated OnEnable calls from adding the same products twice, so
            // the list always matches m_Products.
            m_WeightedProducts.Clear();
            m_WeightedProducts.AddRange(m_Products);
        }
    }
}
