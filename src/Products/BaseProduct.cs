/*
 * Abstract serializable product with a stored count and a link to the pack that owns it.
 * Subclasses define how the product is used, whether it can be used, and how it is tracked.
 */
using System;
using UnityEngine;

namespace Products
{
    [Serializable]
    public abstract class BaseProduct
    {
        [SerializeField]
        protected int m_Count;
        /// <summary>
        /// This field is not serialized; the generic pack's OnEnable sets it, so it is null before
        /// that has run.
        /// </summary>
        protected BaseProductsPack m_ParentProductsPack;

        public int Count
        {
            get
            {
                return m_Count;
            }
        }

        public virtual BaseProductsPack ParentProductsPack
        {
            get
            {
                return m_ParentProductsPack;
            }
            set
            {
                m_ParentProductsPack = value;
            }
        }

        public abstract void Use();
        public abstract bool CanBeUsed();
        public abstract void Track(int productActionId);

        public abstract void Track(int productActionId, string adsPlacement);

        public abstract void Track(int productActionId, int count);
    }
}
