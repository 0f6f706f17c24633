/*
 * Multi-hit block: Initialize sets a power level and its matching sprite, and each effective
 * Attack lowers power by one. A hit that leaves power above zero plays a crush animation and shows
 * the next sprite; a hit that reaches zero reports a Booster.Block collection, removes this
 * ability from its root and destroys the object. Attacks come from matches next to the block and
 * from explosions. A crush particle is popped from the pool on every hit. Input events are
 * absorbed, and swaps are passed on to the visitor.
 */
using System;
using UnityEngine;
// ReSharper disable InconsistentNaming

namespace Match3Engine.Abilities
{
    using Core.Ability;
    using static Core.Ability.Interact;
    using Core;
    using global::Core.InputModule.Handlers;
    using Match3Engine.Extension;
    using ObjectPool;

    public class BlockAbility : Ability
    {
        [SerializeField] private SpriteRenderer _skinRenderer;
        [SerializeField] private Animation _animationController;
        [SerializeField] private Sprite[] _skinList;

        /// <summary>
        /// Hits remaining; the sprite shown is _skinList[_powerLevel - 1].
        /// </summary>
        private int _powerLevel;
        private bool _processing;
        private int _eventCountBorn;


        /// <summary>
        /// Power must be between 1 and the sprite count: with 3 sprites, power 3 gives index 2,
        /// while power 0 or 4 throws before the block is cached.
        /// </summary>
        public void Initialize(int power)
        {
            _processing = false;
            if (0 < power)
            {
                if (power - 1 < _skinList.Length)
                {
                    _powerLevel = power;
                    SetSkin(_powerLevel - 1);
                }
                else
                {
                    throw new ArgumentOutOfRangeException("Power must be < power sprites list.");
                }
            }
            else
            {
                throw new ArgumentOutOfRangeException("Power must be > 0!");
            }
            FieldAssistant.main.CacheItem(this);
        }

        public override void OnFocused()
        {
            // Stores the current event count so that Attack ignores hits until the count moves
            // past it.
            _eventCountBorn = SessionAssistant.EventCount;
        }

        public override void OnUnfocused()
        {
        }

        public override int GetLayer()
        {
            return _skinRenderer.sortingOrder;
        }

        public override void SetLayer(int layer)
        {
            _skinRenderer.sortingOrder = layer;
        }

        public override bool OnMatch(MatchInfo info)
        {
            return true;
        }

        /// <summary>
        /// Only a neighbouring match hits the block; a match on the block itself does nothing.
        /// </summary>
        public override bool OnMatchNear(int nearId)
        {
            Attack();
            return true;
        }

        public override bool OnExplode(ExplosionInfo info)
        {
            // A once-only explosion hits at most once per move count. Trace: with moves 5 and a
            // stored 0, the stored value becomes 6; then 5 < 6, so the stored value is set to 5
            // and Attack runs. A second once-only explosion at moves 5 fails both tests and does
            // nothing. At moves 6 the stored value becomes 7, and the block can be hit again.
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
            }
            else
            {
                Attack();
            }
            return true;
        }

        public override bool OnPressDown(IHandlerVisitor visitor)
        {
            return true;
        }

        public override bool OnPressUp(IHandlerVisitor visitor)
        {
            return true;
        }

        public override bool OnClick(IHandlerVisitor visitor)
        {
            return true;
        }

        public override bool OnSwap(IHandlerVisitor visitor, Side swapSide)
        {
            // Unlike the other input events, a swap is forwarded to the visitor with this block as
            // the source.
            visitor.OnSwap(this, swapSide);
            return true;
        }

        public override bool OnMove(IHandlerVisitor visitor, Vector3 position)
        {
            return true;
        }

        public void Attack()
        {
            // Three guards: the event count must have advanced since focus or the last hit, the
            // session must be playing, and no hit may be in progress. Storing the new count limits
            // the block to one hit per event.
            if (_eventCountBorn < SessionAssistant.EventCount && SessionAssistant.IsPlaying && !_processing)
            {
                _processing = !_processing;
                _eventCountBorn = SessionAssistant.EventCount;
                AudioAssistant.Shot("BlockCrush");
                // Pre-decrement: a block with power 1 reaches 0 here and is collected on this hit.
                if (--_powerLevel <= 0)
                {
                    SessionAssistant.logic.Collect(new CollectItemData
                    {
                        id = (int)Booster.Block,
                        item = this.transform,
                        bornPos = gameObject.transform.position,
                        prefabName = "BlockCollectEffect"
                    });
                    // Unity's Destroy takes effect at the end of the frame, so transform.position
                    // is still readable for the pooled effect below; OnDestroy then removes the
                    // cache entry.
                    GetRoot().RemoveAbility<BlockAbility>(this);
                    Destroy(gameObject);
                }
                else
                {
                    _animationController.PlayAnimation("BlockCrush");
                    SetSkin(_powerLevel - 1);
                }

                SessionAssistant.main.Pool.Pop("BlockCrush", new AutoPushParticleEffect.Memento
                {
                    position = transform.position,
                    rotation = Quaternion.identity,
                });
                // Toggles back, clearing the in-progress flag set at the start of the hit.
                _processing = !_processing;
            }
        }

        private void SetSkin(int skin)
        {
            _skinRenderer.sprite = _skinList[skin];
        }

        private void OnDestroy()
        {
            FieldAssistant.main.RemoveCachedItem(this);
        }
    }
}
