/*
 * Collectible heart chip, kept in the field item cache for its lifetime. Explosions do not affect
 * it. Collection runs CollectHeart, which keeps the session's matching counter raised through a
 * short delay, then reports the heart to the session logic with its effect and sound. Finally it
 * removes itself from its slot and destroys itself.
 */
using System.Collections;
using System.Collections.Generic;

using Match3Engine.Core;
using Match3Engine.Core.Ability;
using static Match3Engine.Core.Ability.Interact;
using Match3Engine.Core.EventSystem;
using UnityEngine;

namespace Match3Engine
{
    public class HeartDrop : CollectibleChip
    {
        protected override void Awake()
        {
            base.Awake();
            FieldAssistant.main.CacheItem(this);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            FieldAssistant.main.RemoveCachedItem(this);
        }

        protected override bool DoExplode(ExplosionInfo info)
        {
            // Returns false, so explosions leave the heart untouched.
            return false;
        }

        protected override void DoCollect()
        {
            StartCoroutine(CollectHeart());
        }

        private IEnumerator CollectHeart()
        {
            // Raised for the delay and lowered before the chip leaves its slot.
            SessionAssistant
                .main
                .matching++;
            
            yield return new WaitForSeconds(0.1f);

            SessionAssistant.logic.Collect(new CollectItemData
            {
                id = id,
                item = transform,
                bornPos = transform.position,
                prefabName = "HeartCollectEffect",
                upScale = 1f
            });

            AudioAssistant.Shot("JamBottom");
            
            SessionAssistant
                .main
                .matching--;
            
            ParentRemove();
            Destroy(gameObject);
        }
    }
}
