/*
 * A collectible chip that offers itself to the level's collect goal when it is attacked. If the
 * level accepts it, the chip plays its crush sound and is removed at once. Otherwise it plays its
 * destroy animation and an optional pooled crush effect, then removes itself after a short delay.
 */
using Match3Engine.ObjectPool;
using Match3Engine.Core.EventSystem;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    public class CollectEventChip : BerryChip
    {
        [Header("CollectEventChip")]
        public int chipEventId;

        public string flyPrefabName;
        public string chipCrushSoundName;
        public string crushEffectName;

        protected override void Attack(bool notify)
        {
            destroing = !destroing;
            Slot targetSlot = this.parentSlot.slot;
            if (notify)
            {
                EventManager.Notify((IJellyEventHandler n) => n.OnChipDestroy(targetSlot));
            }

            LevelLogic level = SessionAssistant.logic;
            var collectData = new CollectItemData { id = id, item = this.transform, bornPos = this.transform.position, prefabName = flyPrefabName };
            // Collect returns whether the level took the item; flyPrefabName is passed as the
            // prefab the level uses for it.
            bool isCollecting = level.Collect(collectData);
            if (isCollecting)
            {
                AudioAssistant.Shot(chipCrushSoundName);
                ParentRemove();
                Destroy(gameObject);
            }
            else
            {
                StartCoroutine(DestroyChipNowRoutine());
            }
        }

        IEnumerator DestroyChipNowRoutine()
        {
            animations.PlayDestroyAnimation(animController);
            AudioAssistant.Shot(chipCrushSoundName);

            if (!string.IsNullOrEmpty(crushEffectName))
            {
                SessionAssistant.main.Pool.Pop(crushEffectName, new AutoPushParticleEffect.Memento
                {
                    position = transform.position,
                    rotation = Quaternion.identity
                });
            }
            // The short delay lets the destroy animation and effect start before the chip is
            // detached from its slot and destroyed.
            yield return new WaitForSeconds(0.1f);
            ParentRemove();
            Destroy(gameObject);
        }
    }
}
