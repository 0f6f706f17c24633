/*
 * Drives a rocket chip that, once matched or exploded, picks a board target and blows it up.
 * Initialize loads the sprite, registers the chip in the field cache and builds the blast and the
 * target filter. Activate starts ActivateRoutine at most once. The routine collects excluded
 * slots, asks DragonRocketMiniLogic for a target, locks the target area, sends a DragonRocketFly
 * to it and explodes there; with no target it explodes in place. The SessionAssistant matching and
 * processing counters are raised at the start and lowered as each branch finishes.
 */
using DG.Tweening;
using Match3Engine.Builder;
using Match3Engine.Builder.Resource;
using Match3Engine.Core;
using static Match3Engine.Core.Ability.Interact;
using Match3Engine.Core.EventSystem;
using Match3Engine.DragonRocketImpl;
using Match3Engine.Explosions;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{

    public class DragonRocket : Chip
    {
        [SerializeField] private SpriteRenderer _bodyRenderer = null;
        /// <summary>
        /// One radius feeds both the blast maps in Initialize and BlockNearSlots, so the
        /// swap-locked area matches the blast area.
        /// </summary>
        [SerializeField, Range(0, 3)] private int explosionRadius = 0;
        /// <summary>
        /// Latch set by the first Activate call; only Initialize clears it, so one Initialize
        /// allows one activation.
        /// </summary>
        private bool _onProccess = false;
        private IExplosionInstruction _explosion;
        private System.Predicate<Slot> _targetCondition;

        /// <summary>
        /// Must run before any activation, because ActivateRoutine uses _explosion and
        /// _targetCondition, which are only set here. color is used both as the sprite index into
        /// resource.sprites and as id.
        /// </summary>
        public void Initialize(int color)
        {
            DragonRocketResource resource = ResourceManager.GetResource<DragonRocketResource>("Match3/DragonRocketResource");
            FieldAssistant.main.CacheItem(this);
            id = color;
            _onProccess = false;
            _bodyRenderer.sprite = resource.sprites[color];
            _explosion = new MapExplosionInstruction(Constants.GetExplosionMap(explosionRadius), Constants.GetImpulseMap(explosionRadius), explosionRadius, new ExplosionInfo(Explosion.Fire));
            // Slots holding any of these four chip types go into the banned list in
            // ActivateRoutine, so the rocket never picks them.
            _targetCondition = s => s.GetChip() is RainbowChip || s.GetChip() is ColorBottle || s.GetChip() is Lawnmower || s.GetChip() is SwapRocket;
        }

        public void Activate()
        {
            if (_onProccess) return;
            else _onProccess = !_onProccess;
            StartCoroutine(ActivateRoutine());
        }

        protected override void OnDestroy()
        {
            id = 1010;
            // Undoes the CacheItem registration made in Initialize.
            FieldAssistant.main.RemoveCachedItem(this);
            base.OnDestroy();
        }

        protected override bool DoClick(global::Core.InputModule.Handlers.IHandlerVisitor visitor)
        {
            return base.DoClick(visitor);
        }

        protected override bool DoMatch(MatchInfo info)
        {
            // LockMatch is set before the routine starts, and the match always reports success.
            LockMatch = true;
            Activate();
            return true;
        }

        protected override bool DoExplode(ExplosionInfo info)
        {
            // Allows at most one once-only explosion per MovesCount value. Example: MovesCount 5
            // and lastMovesCount 0 gives lastMovesCount 6; 5 < 6, so it becomes 5 and the rocket
            // activates. A second once-only hit in the same move finds 5 < 5 false and is ignored.
            // When MovesCount is 6, lastMovesCount becomes 7 and activation is allowed again.
            if (lastMovesCount < SessionAssistant.MovesCount)
                lastMovesCount = SessionAssistant.MovesCount + 1;
            if (info.isOnce)
            {
                if (SessionAssistant.MovesCount < lastMovesCount)
                {
                    lastMovesCount = SessionAssistant.MovesCount;
                    Activate();
                }
                return true;
            }
            Activate();
            return true;
        }

        private IEnumerator ActivateRoutine()
        {
            // matching is released when the origin slot frees mid-flight, and processing only
            // after the explosion.
            SessionAssistant.main.matching++;
            SessionAssistant.main.processing++;
            SessionAssistant.EventCount++;

            DragonRocketMiniLogic finder = SessionAssistant.logic.GetMatch3MiniLogic<DragonRocketMiniLogic>();
            BlacklistModule blacklist = SessionAssistant.logic.GetMatch3MiniLogic<BlacklistModule>();
            List<Slot> _allBannedSlots = new List<Slot>();
            // Builds the exclusion list from the four chip types plus the shared blacklist, and
            // GetTarget chooses from what remains.
            FieldAssistant.main.GetSlots(_targetCondition, ref _allBannedSlots);
            _allBannedSlots.AddRange(blacklist.GetList());
            Slot targetSlot = finder.GetTarget(_allBannedSlots);

            // With no target, the rocket leaves its slot and explodes where it stood, with no
            // flight.
            if (targetSlot == null)
            {
                targetSlot = parentSlot.slot;
                ParentRemove();
                _bodyRenderer.enabled = false;
                yield return _explosion.Do(targetSlot);
                SessionAssistant.main.matching--;
                SessionAssistant.main.processing--;
                Destroy(gameObject);
            }
            else
            {
                // Locks swaps on the target and on every slot in the blast shape around it for the
                // whole flight. They are unlocked after the explosion.
                targetSlot.LockSwap = true;
                BlockNearSlots(targetSlot, true);
                destroing = true;

                EventManager.Notify<IJellyEventHandler>(n => n.OnChipDestroy(parentSlot.slot));
                EventManager.Notify<IDragonEventHandler>(n => n.OnDragonTarget(targetSlot));

                targetSlot.ShowSelection();
                // The target stays banned until after its explosion, so a later GetTarget call,
                // which receives blacklist.GetList(), can skip it during the flight.
                blacklist.Ban(targetSlot);
                _bodyRenderer.enabled = false;
                DragonRocketFly rocket = ContentAssistant.main.GetItem<DragonRocketFly>("DragonRocketFly", transform.position);
                rocket.Initialize(id);

                // The flight time is split in half. Example: a 1.2 s flight waits 0.6 s, frees the
                // origin slot, then waits 0.6 s more and explodes as the rocket arrives.
                float flyDuration = rocket.FlyTo(targetSlot.transform.position, Vector3.one, 1f);
                float freeSlotDuration = flyDuration * 0.5f;
                yield return new WaitForSeconds(freeSlotDuration);
                ParentRemove();
                SessionAssistant.main.matching--;

                yield return new WaitForSeconds(freeSlotDuration);
                yield return _explosion.Do(targetSlot);
                blacklist.Unban(targetSlot);

                // Destruction of both objects is deferred by the Smoke's main duration, so its
                // effect can finish playing.
                float destroyDelay = rocket.Smoke.main.duration;
                targetSlot.LockSwap = false;
                BlockNearSlots(targetSlot, false);

                AudioAssistant.Shot("Dragon_Smash");
                Destroy(rocket.gameObject, destroyDelay);
                Destroy(gameObject, destroyDelay);
                SessionAssistant.main.processing--;
            }

        }

        /// <summary>
        /// Reads the rows of the explosion map as dx,dy offsets from the target. Offsets where
        /// GetSlot returns null are skipped.
        /// </summary>
        private void BlockNearSlots(Slot targetSlot, bool block)
        {
            int[,] array = Constants.GetExplosionMap(explosionRadius);
            int x, y;
            Slot slot;
            for (int i = 0; i < array.GetLength(0); i++)
            {
                x = array[i, 0];
                y = array[i, 1];
                slot = FieldAssistant.main.GetSlot(targetSlot.X + x, targetSlot.Y + y);
                if (slot != null) slot.LockSwap = block;
            }
        }

    }

}
