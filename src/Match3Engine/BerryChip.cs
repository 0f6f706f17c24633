/*
 * A collectible chip, cached in the field while alive, that is destroyed by a direct match, an
 * explosion or DestroyChip, and ignores matches in neighbouring slots. Two flags, matching and
 * destroing, let only the first trigger reach Attack. Attack raises the jelly destroy event when
 * asked and when the chip has a slot, then offers a collect record to the level logic. If the
 * logic accepts it, the chip is removed at once. Otherwise a short routine plays the destroy
 * animation and a crush particle before removal.
 */
using System.Collections;
using static Match3Engine.Core.Ability.Interact;
using Match3Engine.Core.EventSystem;
using UnityEngine;

namespace Match3Engine
{
    public class BerryChip : Chip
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

        public override void DestroyChip(bool notify = true)
        {
            if (!destroing)
                Attack(notify);
        }

        protected override bool DoMatch(MatchInfo info)
        {
            if (!matching && !destroing)
            {
                // The guard lets only the first match through; setting matching also makes
                // DoExplode ignore later explosions.
                matching = !matching;
                // info.notify decides whether this match raises the destroy event.
                Attack(info.notify);
            }           
            return true;
        }
        
        protected override bool DoMatchNear(int nearId)
        {
            return true;
        }

        protected override bool DoExplode(ExplosionInfo info)
        {                                    
            // Explosions are ignored while the chip is matching, already destroying, or collapsing
            // into a power-up.
            if (!matching && !destroing && !collapseToPowerup)
            {       
                // Once-per-move guard: the first once-only hit in a move attacks, and later ones
                // in the same move are dropped.
                if (lastMovesCount < SessionAssistant.MovesCount)
                {
                    lastMovesCount = SessionAssistant.MovesCount + 1;
                }
    
                if (info.isOnce)
                {
                    if (SessionAssistant.MovesCount < lastMovesCount)
                    {
                        lastMovesCount = SessionAssistant.MovesCount;
                        Attack(true);
                    }
                    return true;
                }
                
                Attack(true);
            }                
            return true;
        }

        /// <summary>
        /// Virtual, so a subclass can change how the chip is collected or removed.
        /// </summary>
        protected virtual void Attack(bool notify)
        {            
            destroing = !destroing;
            
            Slot targetSlot = null;
            // parentSlot may be null; then no destroy event is sent, but collection still goes
            // ahead.
            if (parentSlot != null)
            {
                targetSlot = parentSlot.slot;
            }
            
            if (notify && targetSlot != null)
                EventManager.Notify<IJellyEventHandler>(n => n.OnChipDestroy(targetSlot));
            
            var logic = SessionAssistant.logic;

            var data = new CollectItemData();
            data.id = id;
            data.item = transform;
            data.bornPos = transform.position;
            data.prefabName = "SimpleChipCollectEffect_" + id;
            
            if (logic.Collect(data))
            {
                AudioAssistant.Shot("ChipCrush");
                ParentRemove();
                Destroy(gameObject);
            }
            else
            {
                StartCoroutine(DestroyChipNowRoutine());
            }
        }

        private IEnumerator DestroyChipNowRoutine()
        {
            animations.PlayDestroyAnimation(animController, false);
            AudioAssistant.Shot("ChipCrush");
            // Crush particles are spawned only for ids that have an entry in SimpleChipCrushNames;
            // other ids get only the sound and animation.
            if (id < Constants.SimpleChipCrushNames.Length)
            {
                string pref_path1 = Constants.SimpleChipCrushNames[id];
                SessionAssistant.main.Pool.Pop(pref_path1,
                    new Match3Engine.ObjectPool.AutoPushParticleEffect.Memento {position = transform.position, rotation = Quaternion.identity});
            }
            // Waits a fixed 0.1 s, whatever the animation length, before leaving the slot.
            yield return new WaitForSeconds(0.1f);
            ParentRemove();
            Destroy(gameObject);
        }
    }
}
