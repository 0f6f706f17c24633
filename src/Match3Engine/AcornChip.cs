/*
 * A collectible chip that registers itself in the field cache on Awake and drops out of it on
 * destroy. A direct match, a match in a neighbouring slot, an explosion or DestroyChip all lead to
 * Attack, and the destroing flag lets only the first of them through. Attack hands a collect
 * record to the level logic. If the logic accepts it, the chip leaves its slot at once; otherwise
 * it plays its destroy animation first. Clicks are passed on to the input visitor.
 */
using System.Collections;
using static Match3Engine.Core.Ability.Interact;
using Match3Engine.Core.EventSystem;
using Match3Engine.Extension;
using UnityEngine;

namespace Match3Engine
{
    public class AcornChip : Chip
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

        /// <summary>
        /// Attack runs only once: after the first call destroing is true, so later calls do
        /// nothing.
        /// </summary>
        public override void DestroyChip(bool notify = true)
        {
            if (!destroing)
                Attack(notify);
        }

        protected override bool DoMatch(MatchInfo info)
        {
            if (!destroing)
            {
                Attack(true);
            }                
            return true;
        }
        
        /// <summary>
        /// A match in an adjacent slot destroys this chip just as a direct match does.
        /// </summary>
        protected override bool DoMatchNear(int nearId)
        {
            if (!destroing)
            {
                Attack(true);
            }                
            return true;
        }
        
        protected override bool DoExplode(ExplosionInfo info)
        {
            if (!destroing)
            {                
                // Limits once-only explosions to one hit per move. In move 5 with lastMovesCount
                // 0, it becomes 6; then 5 < 6 sets it back to 5 and attacks. A second once-only
                // hit in move 5 sees 5 < 5 false and is ignored.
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

        private void Attack(bool notify)
        {     
            // Callers only get here with destroing false, so this sets it to true and blocks any
            // later trigger.
            destroing = !destroing;
            
            // The slot is read before ParentRemove detaches the chip, so the notification at the
            // end still names the right slot.
            var targetSlot = parentSlot.slot;
            var logic = SessionAssistant.logic;

            var data = new CollectItemData();
            data.id = id;
            data.item = transform;
            data.bornPos = transform.position;
            data.prefabName = "AcornCollectEffect";
            
            // The result of Collect picks the path: true removes the chip at once, false plays the
            // destroy animation first.
            if (logic.Collect(data))
            {
                AudioAssistant.Shot("Cone_Crush");
                ParentRemove();
                Destroy(gameObject);
            }
            else
            {
                StartCoroutine(DestroyChipNowRoutine());
            }
            
            if (notify)
                EventManager.Notify<IJellyEventHandler>(n => n.OnChipDestroy(targetSlot));
        }

        private IEnumerator DestroyChipNowRoutine()
        {
            // PlayAnimation returns the clip length, which becomes the wait before the chip leaves
            // its slot.
            var delay = animController.PlayAnimation(animations.DestroyAnimation.name, false);
            AudioAssistant.Shot("Cone_Crush");
            yield return new WaitForSeconds(delay);
            ParentRemove();
            Destroy(gameObject);
        }

        protected override bool DoClick(global::Core.InputModule.Handlers.IHandlerVisitor visitor)
        {
            visitor.OnClick(this);
            return true;
        }
    }
}
