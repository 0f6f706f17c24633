/*
 * A collectible hat that stays in the field cache while alive and does nothing when hit by
 * explosions. When collected, it waits 0.1 s and reports itself to the level logic with its own id
 * and the SantaHatCollectEffect prefab. It then plays a sound, leaves its slot and destroys
 * itself. SessionAssistant.main.matching is raised for the duration of that delay.
 */
using System.Collections;
using Core.InputModule.Handlers;
using static Match3Engine.Core.Ability.Interact;
using Match3Engine.Creator;
using Match3Level;
using UnityEngine;

namespace Match3Engine
{
    public class SantaHat : CollectibleChip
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

        public void Initialize(CellData data)
        {
        }

        /// <summary>
        /// Takes no action and returns false for every explosion.
        /// </summary>
        protected override bool  DoExplode(ExplosionInfo info)
        {
            return false;
        }
        
        protected override void DoCollect()
        {
            StartCoroutine(CollectHat());
        }

        private IEnumerator CollectHat()
        {
            // Incremented here and decremented right after the collect call and sound, so the
            // session waits through the 0.1 s delay.
            SessionAssistant.main.matching++;
            
            yield return new WaitForSeconds(0.1f);
            
            SessionAssistant.logic.Collect(new CollectItemData()
            {
                id = id,
                item = transform,
                bornPos =  transform.position,
                prefabName = "SantaHatCollectEffect",
                upScale = 1f
            });
            
            AudioAssistant.Shot("JamBottom");
            SessionAssistant.main.matching--;
            
            ParentRemove();
            UnityEngine.Object.Destroy(gameObject);
        }
    }
}
