/*
 * Base for packs that hold a serialized list of products of type T and apply each pack operation
 * to every product in order. When the asset is enabled, it points each non-null product back at
 * this pack through ParentProductsPack.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Products
{
    public abstract class BaseGenericProductsPack<T> : BaseProductsPack where T : BaseProduct
    {
        [SerializeField]
        protected List<T> m_Products = new List<T> ();

        public List<T> Products
        {
            get
            {
                return m_Products;
            }
        }

        /// <summary>
        /// Unity calls OnEnable when the asset loads. A derived pack that overrides it must call
        /// base to keep the parent links.
        /// </summary>
        protected virtual void OnEnable()
        {
            for (int i = 0; i < m_Products.Count; i++)
            {
                var product = m_Products[i];
                if (product != null)
                    product.ParentProductsPack = this;
            }
        }

        public override void Use()
        {
            for (int i = 0; i < m_Products.Count; i++)
            {
                var product = m_Products[i];
                product.Use();
            }
        }

        public override void Track(int productActionId)
        {
            for (int i = 0; i < m_Products.Count; i++)
            {
                var product = m_Products[i];
                product.Track(productActionId);
            }
        }

        public override void Track(int productActionId, string adsPlacement)
        {
            for (int i = 0; i < m_Products.Count; i++)
            {
                var product = m_Products[i];
                product.Track(productActionId, adsPlacement);
            }
        }

        public override List<BaseProduct> GetBaseProducts()
        {
            // Returns a new list, so callers can change it without touching m_Products; the
            // product objects themselves are shared.
            return Products.ConvertAll((x) => (BaseProduct) x);
        }

        /// <summary>
        /// Reports T at runtime, for code that holds the pack only as a base type.
        /// </summary>
        public virtual Type GetProductType()
        {
            return typeof (T);
        }
    }
}
