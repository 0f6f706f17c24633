/*
 * Pack asset holding a key and source ids, with empty default use and tracking methods that the
 * different pack kinds override.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Products
{
    /// <summary>
    /// Base class of all products packs
    /// </summary>
    public class BaseProductsPack : ScriptableObject
    {
        [SerializeField] protected string m_Key;
        [SerializeField] protected string m_SourceId;
        [SerializeField] protected int m_SourceTypeId;

        public virtual string Key
        {
            get { return m_Key; }
        }

        public virtual string SourceId
        {
            get { return m_SourceId; }
            // Setters are internal so that nested packs can push their own source ids down to
            // their children.
            internal set { m_SourceId = value; }
        }

        public virtual int SourceTypeId
        {
            get { return m_SourceTypeId; }
            internal set { m_SourceTypeId = value; }
        }

        /// <summary>
        /// Returns all base products
        /// </summary>
        /// <returns>List of base products</returns>
        public virtual List<BaseProduct> GetBaseProducts()
        {
            // The default returns null rather than an empty list, so callers must handle null.
            return null;
        }

        /// <summary>
        /// Empty by default, so a plain base pack does nothing when it is used or tracked.
        /// </summary>
        public virtual void Use()
        {
        }

        public virtual void Track(int productActionId)
        {
        }

        public virtual void Track(int productActionId, string adsPlacement)
        {
        }
    }
}
