/*
 * A balloon chip, cached in the field while it exists, that is destroyed by a direct match or an
 * explosion but not by neighbouring matches. Attack offers a collect record to the level logic.
 * When the logic accepts it, the chip raises the jelly destroy event and plays a sound. Otherwise
 * it spawns a fly effect that drifts away and is destroyed when its flight ends. In both cases the
 * chip leaves its slot at once. Clicks and swaps are passed on to the input visitor.
 */
using Core.InputModule.Handlers;
using static Match3Engine.Core.Ability.Interact;
using Match3Engine.Core.EventSystem;
using UnityEngine;

namespace Match3Engine
{
    public class BallonChip : Chip
    {
        public FlyAnimationSettings flyAwaySettings;
        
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

        protected override bool DoClick(IHandlerVisitor visitor)
        {  
            visitor.OnClick(this);
            return true;
        }

        protected override bool DoMatch(MatchInfo info)
        {
            if (!destroing)
            {
                Attack();
            }
            return true;
        }
        
        /// <summary>
        /// Matches in neighbouring slots leave the balloon untouched; the call only reports the
        /// request as handled.
        /// </summary>
        protected override bool DoMatchNear(int nearId)
        {
            return true;
        }

        protected override bool DoExplode(ExplosionInfo info)
        {
            if (!destroing)
            {                
                // Once-per-move guard for once-only explosions. In move 4 the first such hit
                // raises lastMovesCount to 5, then lowers it to 4 and attacks. A second hit sees 4
                // < 4 false and does nothing.
                if (lastMovesCount < SessionAssistant.MovesCount)
                {
                    lastMovesCount = SessionAssistant.MovesCount + 1;
                }
    
                if (info.isOnce)
                {
                    if (SessionAssistant.MovesCount < lastMovesCount)
                    {
                        lastMovesCount = SessionAssistant.MovesCount;
                        Attack();
                    }
                    return true;
                }
                
                Attack();
            }           
            return true;
        }
        
        protected override bool DoSwap(IHandlerVisitor visitor, Side swapSide)
        {
            visitor.OnSwap(this, swapSide);
            return true;
        }

        private void Attack()
        {
            // The guard in the callers means this always sets destroing to true, so no second
            // Attack can start.
            destroing = !destroing;
            var logic = SessionAssistant.logic;
            
            var data = new CollectItemData();
            // The collect record carries the fixed id 15, not the chip's own id; the id only picks
            // which effect prefab is used.
            data.id = 15;
            data.item = transform;
            data.bornPos = transform.position;
            data.prefabName = "BalloonCollectEffect_" + id;
            
            if (logic.Collect(data))
            {
                // The destroy event is raised only when the logic accepted the collect.
                EventManager.Notify<IJellyEventHandler>(n => n.OnChipDestroy(parentSlot.slot));
                AudioAssistant.Shot("Balloon_Collect");
            }
            else
            {
                string path = "BalloonFlyEffect_" + id;
                var flyEffect = ContentAssistant.main.GetItem<FlyAnimation>(path, transform.position);
                // new Vector3(1f, 1f) is (1, 1, 0), so the effect flies 10 units right and 10 up
                // from the chip. The returned flight time schedules the cleanup below.
                float time = flyEffect.FlyTo(transform.position + new Vector3(1f, 1f) * 10, Vector3.one , 1);
                InvokeHelper.Invoke(() =>
                    {
                        // Skips the destroy if the effect object is already gone by the time the
                        // delay ends.
                        if(flyEffect!=null)
                            Destroy(flyEffect.gameObject);
                    },
                    time);
            }
            
            // Both branches end here, so the chip leaves its slot without waiting for the fly
            // effect.
            ParentRemove();
            Destroy(gameObject);
        }
    }
}
