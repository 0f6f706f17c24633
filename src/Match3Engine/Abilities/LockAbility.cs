/*
 * Lock of one or two levels over a chip. It loses a level per hit, and on its last hit it reports
 * a collection for its lock type and removes itself. Initialize validates the power and fixes the
 * lock type, and AttackLock applies the damage. Explosions, matches and nearby matches on friable
 * chips all lead into AttackLock, with isOnce explosions limited to one hit per move. Clicks and
 * swaps are forwarded to the visitor.
 */
using Core.InputModule.Handlers;
using Match3Engine.Core.Ability;
using static Match3Engine.Core.Ability.Interact;
using System;
using UnityEngine;

namespace Match3Engine.Abilities
{
    public class LockAbility : Ability
    {
        [SerializeField]
        private SpriteRenderer _skinRenderer;
        [SerializeField]
        private UnityEngine.Animation _animationController;
        [SerializeField]
        private Sprite[] _powerSprites;
        /// <summary>
        /// Remaining hits. It also picks the sprite: power 2 shows element 1 and power 1 shows
        /// element 0.
        /// </summary>
        private int _power;

        private int    _eventCountBorn;
        /// <summary>
        /// Fixed from the starting power, so a two-level lock worn down to one level still reports
        /// TwoLevelLock when collected.
        /// </summary>
        private Constants.ChipType _lockType;

        /// <summary>
        /// The sprite count caps the power that Initialize accepts.
        /// </summary>
        public int MaxPower => _powerSprites.Length;
        public UnityEngine.Animation AnimationController => _animationController;

        public void Initialize(int power)
        {
            // Power must be at least 1 and no more than the sprite count, and GetLockType further
            // limits it to 1 or 2. With three sprites, power 3 passes this check but GetLockType
            // throws.
            if (0 < power)
            {
                if (power - 1 < _powerSprites.Length)
                {
                    _power = power;
                    _lockType = GetLockType(power);
                    SetSkin(_power - 1);
                }
                else
                    throw new ArgumentOutOfRangeException("Power must be < power sprites list.");
            }
            else
                throw new ArgumentOutOfRangeException("Power must be > 0!");
        }

        public override void OnFocused() { }

        public override void OnUnfocused() { }

        public override int GetLayer()
        {
            return _skinRenderer.sortingOrder;
        }

        public override void SetLayer(int layer)
        {
            _skinRenderer.sortingOrder = layer;
        }

        public override bool OnExplode(ExplosionInfo info)
        {
            if (lastMovesCount < SessionAssistant.MovesCount)
            {
                lastMovesCount = SessionAssistant.MovesCount + 1;
            }
            // After the raise to MovesCount + 1, the first isOnce blast in a move drops
            // lastMovesCount to MovesCount and attacks. Later ones in the same move return true
            // without damage.
            if (info.isOnce)
            {
                if (SessionAssistant.MovesCount < lastMovesCount)
                {
                    lastMovesCount = SessionAssistant.MovesCount;
                    return AttackLock();
                }
                return true;
            }
            return AttackLock();
        }

        /// <summary>
        /// A match on the locked chip always costs a level, while nearby matches do so only when
        /// the chip is friable.
        /// </summary>
        public override bool OnMatch(MatchInfo info) => AttackLock();

        public override bool OnMatchNear(int nearId)
        {
            var chip = GetRoot() as Chip;
            if (chip.friable)
            {
                AttackLock();
            }
            return true;
        }

        public override bool OnPressDown(IHandlerVisitor visitor) => true;
        public override bool OnPressUp(IHandlerVisitor visitor) => true;
        public override bool OnClick(IHandlerVisitor visitor)
        {
            visitor.OnClick(this);
            return true;
        }

        public override bool OnSwap(IHandlerVisitor visitor, Side swapSide)
        {
            visitor.OnSwap(this, swapSide);
            return true;
        }

        public override bool OnMove(IHandlerVisitor visitor, Vector3 position) => true;

        private void SetSkin(int power)
        {
            _skinRenderer.sprite = _powerSprites[power];
        }

        private bool AttackLock()
        {
            _eventCountBorn = SessionAssistant.EventCount;
            // The rope effect and sound play on every hit, including the last.
            ContentAssistant.main.GetItem("RopeCrush", transform.position);
            AudioAssistant.Shot("RopeCrush");
            // Pre-decrement: power 2 drops to 1 and shows sprite 0, and the next hit drops it to
            // 0, so the lock is collected and destroyed.
            if (--_power <= 0)
            {
                var logic = SessionAssistant.logic;
                logic.Collect(new CollectItemData
                {
                    id = (int)_lockType,
                    item = transform,
                    bornPos = transform.position,
                    prefabName = GetLockLevelPrefab(_lockType),
                    upScale = 1f,
                });
                GetRoot().RemoveAbility(this);
                Destroy(gameObject);
            }
            else
            {
                SetSkin(_power - 1);
            }
            return true;
        }

        private Constants.ChipType GetLockType(int level)
        {
            if (level == 1)
            {
                return Constants.ChipType.OneLevelLock;
            }
            else if (level == 2)
            {
                return Constants.ChipType.TwoLevelLock;
            }
            else
            {
                throw new System.ArgumentOutOfRangeException("Lock type index must be 1 or 2");
            }
        }

        /// <summary>
        /// Maps each lock type to its collect effect prefab; any other type throws.
        /// </summary>
        private string GetLockLevelPrefab(Constants.ChipType lockType)
        {
            switch (lockType)
            {
                case Constants.ChipType.OneLevelLock:
                    return "LockOneLevelCollectEffect";
                case Constants.ChipType.TwoLevelLock:
                    return "LockTwoLevelCollectEffect";
                default:
                    throw new ArgumentOutOfRangeException("Lock type must be OneLevelLock or TwoLevelLock");
            }
        }
    }
}
