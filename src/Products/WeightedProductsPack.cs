/*
 * Pack of weighted products that returns one product chosen at random by weight each time its
 * products are requested. The weighted list is rebuilt from the serialized products when the asset
 * is enabled. RandomIndex holds the last index that a nested weighted pack picked or applied.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Products
{
    /// <summary>
    /// Probability pack, gives only one random product 
    /// </summary>
    [CreateAssetMenu(menuName = "Products/Packs/WeightedPack")]
    public class WeightedProductsPack : BaseGenericProductsPack<WeightedProduct>
    {
        protected WeightedList<WeightedProduct> m_WeightedProducts = new WeightedList<WeightedProduct>();

        /// <summary>
        /// Stays -1 until a nested weighted pack records a pick.
        /// </summary>
        protected int m_RandomIndex = -1;

        public WeightedList<WeightedProduct> WeightedProducts
        {
            get
            {
                return m_WeightedProducts;
            }
        }

        public virtual int RandomIndex
        {
            get
            {
                return m_RandomIndex;
            }
            set
            {
                m_RandomIndex = value;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // Clearing first keeps a second enable from adding the products twice.
            m_WeightedProducts.Clear();
            m_WeightedProducts.AddRange(m_Products);
        }

        /// <summary>
        /// Each call draws again, so two calls can return different products; the result is a new
        /// one-item list. This pick does not update RandomIndex.
        /// </summary>
        public override List<BaseProduct> GetBaseProducts()
        {
            var product = WeightedProducts.GetRandomWeightedItem();
            var products = new List<BaseProduct>();
            products.Add(product);
            return products;    
        }
    }
}
