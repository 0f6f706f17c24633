/*
 * A bottle block that pays out a collectible on every crush and frees its slot after level
 * crushes. It skips Block's setup, so the chip under it is neither locked nor hidden. Each
 * TryCrush, at most once per event count, plays the effects and sends a collect with id 13 using
 * the prefab name set in the inspector.
 */
using UnityEngine;

namespace Match3Engine
{
    using ObjectPool;

    public class Bottle : Block
    {
        public string collectPrefabName;

        private void Awake()
        {
            FieldAssistant.main.CacheItem(this);
        }

        private void OnDestroy()
        {
            FieldAssistant.main.RemoveCachedItem(this);
        }

        /// <summary>
        /// Base Initialize is not called, so gravity is switched off without the slot's original
        /// value being saved.
        /// </summary>
        public override void Initialize()
        {
            slot.gravity = false;

            sr = GetComponent<SpriteRenderer>();

            eventCountBorn = SessionAssistant.EventCount;
        }

        public override void TryCrush()
        {
            if (eventCountBorn == SessionAssistant.EventCount)
            {
                return;
            }
            eventCountBorn = SessionAssistant.EventCount;

            PoolManager pool = SessionAssistant.main.Pool;
            string id = "BlockCrush";
            AutoPushParticleEffect.Memento data = new AutoPushParticleEffect.Memento();
            data.position = transform.position;
            data.rotation = Quaternion.identity;
            pool.Pop(id, data);

            AudioAssistant.Shot("BlockCrush");
            
            GetComponent<Animation>().Play("BottleBung");
            
            LevelLogic logic = SessionAssistant.logic;
            CollectItemData collectItemData = new CollectItemData();
            collectItemData.id = 13;
            collectItemData.prefabName = collectPrefabName;
            collectItemData.bornPos = transform.position;
            collectItemData.punchDir = new Vector3(3, 4, 0);
            collectItemData.upScale = 2;
            logic.Collect(collectItemData);
            
            level--;

            if (level == 0)
            {
                // Gravity is set on instead of restored. SlotGravity.Reshading runs while the
                // bottle still exists, since Destroy only takes effect later in the frame.
                slot.gravity = true;

                SlotGravity.Reshading();

                Destroy(gameObject);

                return;
            }
        }
    }
}
