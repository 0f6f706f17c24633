/*
 * A collectible chip that does not react to explosions and stays in the FieldAssistant cache from
 * Awake to OnDestroy. When collected, it waits 0.1 seconds, reports itself by id to level logic
 * with a collect effect, and plays a sound. It then detaches from its slot and destroys itself.
 */
using System.Collections;
using static Match3Engine.Core.Ability.Interact;
using UnityEngine;

namespace Match3Engine {
    public class MushroomChip : CollectibleChip {
        protected override void Awake() {
            base.Awake();
            FieldAssistant.main.CacheItem(this);
        }

        protected override void OnDestroy() {
            base.OnDestroy();
            FieldAssistant.main.RemoveCachedItem(this);
        }

        protected override bool DoExplode(ExplosionInfo info) => false;

        protected override void DoCollect() {
            StartCoroutine(CollectMushroom());
        }

        private IEnumerator CollectMushroom() {
            // The processing counter is raised for the whole collection and lowered before the
            // chip leaves its slot.
            SessionAssistant.main.processing++;

            yield return new WaitForSeconds(0.1f);

            var level = SessionAssistant.logic;
            level.Collect(new CollectItemData {
                id = id, item = transform, bornPos = transform.position, prefabName = "MushroomCollectEffect"
            });
            AudioAssistant.Shot("JamBottom");

            SessionAssistant.main.processing--;

            // Detaches from the slot before Destroy, so the slot does not keep a reference to the
            // destroyed chip.
            ParentRemove();
            Destroy(gameObject);
        }

        protected override bool DoClick(global::Core.InputModule.Handlers.IHandlerVisitor visitor) {
            visitor.OnClick(this);
            return true;
        }
    }
}
