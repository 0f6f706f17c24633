/*
 * Base for editor items placed in a cell: each finds its owning CreatorSlot among its parents in
 * Start, and subclasses extend OnDestroy to update that slot or the field.
 */
using UnityEngine;

namespace Match3Engine.Creator
{
    public abstract class CreatorItem : MonoBehaviour
    {
        private CreatorSlot m_Slot;

        public CreatorSlot Slot
        {
            get { return m_Slot; }
        }

        protected virtual void Start()
        {
            // Slot stays null until Start runs, so members that use it need Start to have run
            // first.
            m_Slot = GetComponentInParent<CreatorSlot>();
        }

        protected virtual void OnDestroy()
        {
        }
    }
}
