/*
 * Chip that launches a rocket when clicked, matched next to, or exploded. The target is picked by
 * DragonRocketMiniLogic, skipping slots that hold rainbow, bottle, lawnmower or swap-rocket chips
 * and slots in the BlacklistModule. Attack counts hits and starts SpawnFireworkRoutine once
 * _interackLimit is reached; _proccessing allows only one launch at a time. The routine raises the
 * session's processing, gravity and matching counters, bans and locks the target, and flies the
 * current rocket. It then pops a fresh rocket into the container. On arrival, a second routine
 * explodes the target, unlocks and unbans it, and returns the rocket to the pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core;
using Match3Engine.Abilities;
using Match3Engine.Core;
using static Match3Engine.Core.Ability.Interact;
using Match3Engine.Core.EventSystem;
using Match3Engine.Extension;
using Match3Engine.Memento;
using Match3Engine.ObjectPool;
using UnityEngine;

namespace Match3Engine
{
    public class FireworkBox : Chip
    {
        /// <summary>
        /// Hits needed per launch. With 1, every accepted Attack launches, and the counter resets
        /// to 0 each time.
        /// </summary>
        [SerializeField] private int _interackLimit = 1;

        [SerializeField] private ArtRootComposite _rocketContainer;

        [SerializeField] private FireworkFly _flyRocket;

        private int _eventCounter;
        private int _interackCounter;
        
        private bool _proccessing;

        private Predicate<Slot> _targetCondition;

        private void Start()
        {
            // Slots matching this predicate are never chosen as rocket targets.
            _targetCondition = s => s.GetChip() is RainbowChip || s.GetChip() is ColorBottle
                                                               || s.GetChip() is Lawnmower ||
                                                               s.GetChip() is SwapRocket;
        }

        protected override bool DoClick(global::Core.InputModule.Handlers.IHandlerVisitor visitor)
        {
            visitor.OnClick(this);
            return true;
        }

        protected override bool DoMatchNear(int nearId)
        {
            Attack();
            return true;
        }

        protected override bool DoExplode(ExplosionInfo info)
        {
            // Limits isOnce explosions to one per move count. Example: with MovesCount 10 and
            // lastMovesCount 5, the value becomes 11, 10 < 11 fires, and lastMovesCount is set to
            // 10. A second isOnce explosion at 10 fails 10 < 10 and is ignored.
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
            else
            {
                Attack();
                return true;
            }
        }

        private void Attack()
        {
            // Hits are ignored while a launch is running or when the session is not playing or has
            // finished.
            if (!_proccessing && SessionAssistant.logic.IsPlaying && !SessionAssistant.logic.IsFinished)
            {
                if (_interackLimit <= ++_interackCounter)
                {
                    // _proccessing is flipped back at the end of SpawnFireworkRoutine, on both the
                    // target and no-target paths.
                    _proccessing = !_proccessing;
                    _interackCounter = 0;
                    _eventCounter = SessionAssistant.EventCount;
                    // Lowered either in the no-target branch or in OnDestinationFireworkRoutine
                    // after the rocket lands.
                    SessionAssistant.main.processing++;
                    StartCoroutine(SpawnFireworkRoutine());
                }
            }
        }

        private IEnumerator SpawnFireworkRoutine()
        {
            // gravity and processing stay raised until the rocket lands; matching is lowered once
            // the start animation has played.
            SessionAssistant.EventCount++;
            SessionAssistant.main.gravity++;
            SessionAssistant.main.matching++;

            var finder = SessionAssistant.logic.GetMatch3MiniLogic<DragonRocketMiniLogic>();
            var blacklist = SessionAssistant.logic.GetMatch3MiniLogic<BlacklistModule>();

            var _allBannedSlots = new List<Slot>();
            FieldAssistant.main.GetSlots(_targetCondition, ref _allBannedSlots);
            // The blacklist holds targets of rockets still in flight, because a target is banned
            // at launch and unbanned only on arrival, so two rockets do not pick the same slot.
            _allBannedSlots.AddRange(blacklist.GetList());

            var targetSlot = finder.GetTarget(_allBannedSlots);

            if (targetSlot != null)
            {
                targetSlot.ShowSelection();
                EventManager.Notify<IDragonEventHandler>(n => n.OnDragonTarget(targetSlot));
                // Swapping stays locked on the target until the arrival routine clears it.
                targetSlot.LockSwap = true;

                blacklist.Ban(targetSlot);

                // The flying rocket leaves the container's art composite, and its pooled
                // replacement is added below.
                _rocketContainer.compositeList.Remove(_flyRocket.ArtRoot);
                _flyRocket.Animation.PlayAnimation("FireworkStart");

                yield return new WaitForSeconds(0.33f);
                
                AudioAssistant.Shot("RocketFly");

                SessionAssistant
                    .main
                    .matching--;

                // The old order layer is saved so the replacement sits one order below it, while
                // the flying rocket draws on the Particles layer.
                var layer = _flyRocket.ArtRoot.GetOrderLayer();
                _flyRocket.ArtRoot.SetLayer("Particles");

                _flyRocket.FlyTo(targetSlot.transform.position, rocket => { OnDestination(rocket, targetSlot); });

                // A new rocket is popped from the pool right after launch, so the box shows a
                // rocket again for the next launch.
                _flyRocket = SessionAssistant.main.Pool.Pop<FireworkFly>("FireworkRocket",
                    new FireworkFly.Memento
                    {
                        position = Vector3.zero,
                        rotation = Quaternion.identity,
                        scale = Vector3.one
                    });

                _rocketContainer.compositeList.Add(_flyRocket.ArtRoot);
                _flyRocket.ArtRoot.SetOrderLayer(--layer);
                _flyRocket.ArtRoot.SetLayer("Default");
                _flyRocket.transform.SetParent(_rocketContainer.transform, false);

                // Waits for the show animation before _proccessing is cleared, so no new launch
                // starts during it.
                yield return new WaitForSeconds(_flyRocket.Animation.PlayAnimation("FireworkShow"));
            }
            else
            {
                // With no target, nothing will land, so all three counters raised by the launch
                // are undone here.
                SessionAssistant
                    .main
                    .matching--;

                SessionAssistant
                    .main
                    .processing--;

                SessionAssistant
                    .main
                    .gravity--;
            }

            _proccessing = !_proccessing;
        }

        private void OnDestination(FireworkFly rocket, Slot target)
        {
            StartCoroutine(OnDestinationFireworkRoutine(rocket, target));
        }

        private IEnumerator OnDestinationFireworkRoutine(FireworkFly rocket, Slot target)
        {
            AudioAssistant.Shot("Firework_Smash");
            
            SessionAssistant.main.Pool.Pop("FireworkBoom", new AutoPushParticleEffect.Memento
            {
                position = target.transform.position,
                rotation = Quaternion.identity
            });

            // The explosion hits the slot only after the rocket's explosion animation has run.
            var explosionDelay = rocket.Animation.PlayAnimation("FireworkExplosion");
            yield return new WaitForSeconds(explosionDelay);

            rocket.HideBody();
            // Unparented before the rocket goes back to the pool.
            rocket.transform.SetParent(null);

            target.ProcessExplode(new ExplosionInfo(Explosion.FireRocket));
            target.HideSelection();

            var blacklist = SessionAssistant.logic.GetMatch3MiniLogic<BlacklistModule>();

            target.LockSwap = false;

            blacklist.Unban(target);

            SessionAssistant.main.Pool.Push("FireworkRocket", rocket);

            // These close the gravity and processing increments from Attack and
            // SpawnFireworkRoutine.
            SessionAssistant.main.gravity--;
            SessionAssistant.main.processing--;
        }

        protected override void Awake()
        {
            // Registers in the field item cache before base Awake; OnDestroy removes the entry.
            FieldAssistant
                .main
                .CacheItem(this);

            base.Awake();
        }

        protected override void OnDestroy()
        {
            FieldAssistant
                .main
                .RemoveCachedItem(this);

            base.OnDestroy();
        }
    }
}
