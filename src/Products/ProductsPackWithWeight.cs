/*
 * Products pack with a serialized weight, exposed through IWeightObject so that weighted lists can
 * pick among packs by that weight.
 */
using UnityEngine;

namespace Products
{
    /// <summary>
    /// Products pack with weight param 
    /// </summary>
    [CreateAssetMenu(menuName = "Products/Packs/ProductsPackWithWeight")]
    public class ProductsPackWithWeight : ProductsPack, IWeightObject
    {
        [SerializeField]
        protected float m_Weight;

        public float Weight
        {
            get
            {
                return m_Weight;
            }
        }
    }
}
