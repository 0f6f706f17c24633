/*
 * Products pack with a serialized integer price that is read-only from code; nested price packs
 * hold these as their children.
 */
using UnityEngine;

namespace Products
{
    /// <summary>
    /// Products pack with price
    /// </summary>
    [CreateAssetMenu(menuName = "Products/Packs/ProductsPackWithPrice")]
    public class ProductsPackWithPrice : ProductsPack
    {
        [SerializeField]
        protected int m_Price;

        public int Price
        {
            get
            {
                return m_Price;
            }
        }
    }
}
