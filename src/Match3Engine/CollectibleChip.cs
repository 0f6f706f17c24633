/*
 * Base for chips that collect themselves once they settle on a slot with a collector; subclasses
 * supply DoCollect, and explosions are absorbed without effect.
 */
namespace Match3Engine
{
    using static Core.Ability.Interact;
    using UnityEngine;

    public abstract class CollectibleChip : Chip
    {
        private bool _collecting = false;

        protected abstract void DoCollect();

        protected override void Update()
        {
            base.Update();
            
            // if already was destroyed or in destroyng stage
            // or in swap or lock stage, then skip.
            if (LockGravity
                || !parentSlot
                || transform.position != parentSlot.transform.position
                || swappingAnim
                || swappingState
                || !parentSlot.slot
                || !parentSlot.slot.GetCollector()
                || _collecting
                || !Focused)
            {
                return;
            }
            
            // Both flags are set before DoCollect, so the per-frame check passes only once.
            destroing = true;
            _collecting = true;
            
            DoCollect();
        }

        /// <summary>
        /// Explosions are reported as handled without collecting.
        /// </summary>
        protected override bool DoExplode(ExplosionInfo info)
        {
            return true;
        }
    }
}
