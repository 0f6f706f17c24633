/*
 * A bush block that hands out a berry collect effect on every crush and is destroyed when its
 * level reaches zero. It keeps Block's explosion and match routing, including the colour filter
 * and the once-per-move guard, so those calls end in its own TryCrush.
 */
using UnityEngine;
using Match3Engine.ObjectPool;

namespace Match3Engine
{
    public class BerriesBush : Block
    {
        [SerializeField]
        protected Animation animation;

        private void Awake()
        {
            FieldAssistant.main.CacheItem(this);
        }

        private void OnDestroy()
        {
            FieldAssistant.main.RemoveCachedItem(this);
        }

        /// <summary>
        /// Replaces Block's setup without calling it, so the chip under the bush is not locked or
        /// hidden. Gravity is switched off without being saved, and destruction sets it to true.
        /// </summary>
        public override void Initialize()
        {
            slot.gravity = false;

            eventCountBorn = SessionAssistant.EventCount;
        }

        protected virtual void Collect()
        {
            LevelLogic logic = SessionAssistant.logic;
            CollectItemData data = new CollectItemData();
            data.id = 13;
            data.prefabName = "BerryFromBushCollectEffect";
            data.item = transform;
            data.bornPos = transform.position;
            data.upScale = 1f;
            logic.Collect(data);
        }

        /// <summary>
        /// Unlike Block, this override has no once-per-event guard, so repeated calls in one event
        /// each collect and decrement until the bush is destroying.
        /// </summary>
        public override void TryCrush()
        {
            if (Destroying)
                return;

            AudioAssistant.Shot("BlockCrush");

            animation.Play("BlockCrush");

            Collect();

            level--;
            if(level <= 0)
            {
                slot.gravity = true;
                // Destroying stops any further calls in the same frame, before Destroy has taken
                // effect.
                Destroying = true;
                Match3Engine.Core.EventSystem.EventManager.Notify<Match3Engine.Core.EventSystem.IBlockDestroyEventHandler>((n) => { n.OnBlockDestroy(slot); });
                Destroy(gameObject);
            }
        }
    }
}
