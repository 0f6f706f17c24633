/*
 * Base for packs made of child packs of type T, where use and tracking go to each child in order.
 * The pack copies its own SourceId and SourceTypeId into every non-null child when it is enabled
 * and again each time ChildPacks is read. As a result, children report the parent's source ids.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Products
{
    public abstract class NestedProductsPack<T> : BaseProductsPack where T : BaseProductsPack
    {
        [ExpandedAttribute]
        [SerializeField]
        protected List<T> m_ChildPacks = new List<T> ();

        public List<T> ChildPacks
        {
            get
            {
                // Copying on every read keeps the children in step with later changes to this
                // pack's source ids, including computed overrides such as a derived SourceTypeId
                // getter.
                for (int i = 0; i < m_ChildPacks.Count; i++)
                {
                    var pack = m_ChildPacks[i];
                    if (pack != null)
                    {
                        // Goes through the virtual properties, so the children receive whatever
                        // value a derived getter returns.
                        pack.SourceId = SourceId;
                        pack.SourceTypeId = SourceTypeId;
                    }
                }
                return m_ChildPacks;
            }
        }

        protected virtual void OnEnable()
        {
            for (int i = 0; i < m_ChildPacks.Count; i++)
            {
                var pack = m_ChildPacks[i];
                if (pack != null)
                {
                    pack.SourceId = SourceId;
                    pack.SourceTypeId = SourceTypeId;
                }
            }
        }

        public override void Use()
        {
            // Iterates m_ChildPacks directly, so no source ids are copied on this path.
            for (int i = 0; i < m_ChildPacks.Count; i++)
            {
                var pack = m_ChildPacks[i];
                pack.Use();
            }
        }

        public override void Track(int productActionId)
        {
            for (int i = 0; i < m_ChildPacks.Count; i++)
            {
                var pack = m_ChildPacks[i];
                pack.Track(productActionId);
            }
        }

        public override void Track(int productActionId, string adsPlacement)
        {
            for (int i = 0; i < m_ChildPacks.Count; i++)
            {
                var pack = m_ChildPacks[i];
                pack.Track(productActionId, adsPlacement);
            }
        }
    }
}
