/*
 * Editor-side collector item that finds its Collector component on first access and keeps it; when
 * destroyed, it clears the owning slot's exit-point flag.
 */
using Match3Engine;
using Match3Engine.Creator;
using UnityEngine;

namespace Match3Engine.Creator
{
    public class CreatorCollector : CreatorItem
    {
        private Collector m_Collector;

        public Collector Collector
        {
            get
            {
                // The result is kept after the first successful lookup; a missing component leaves
                // null and the lookup runs again.
                if (m_Collector == null)
                {
                    m_Collector = GetComponent<Collector>();
                }

                return m_Collector;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Slot.isExitPoint = false;
            Destroy(gameObject);
        }
    }
}
