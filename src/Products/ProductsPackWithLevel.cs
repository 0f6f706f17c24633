/*
 * Products pack that also stores a serialized level number, readable but not settable from code.
 */
using UnityEngine;

namespace Products
{
    [CreateAssetMenu(menuName = "Products/Packs/ProductsPackWithLevel")]
    public class ProductsPackWithLevel : ProductsPack
    {
        [SerializeField]
        protected int m_Level;

        public int Level
        {
            get
            {
                return m_Level;
            }
        }
    }
}
