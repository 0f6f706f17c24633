/*
 * Freezes the chip in a slot for the number of hits given by power. Initialize saves the slot's
 * gravity and the chip's swap, destroy, gravity and replace locks, then switches all of them on.
 * Each hit through a Process method runs DestroyRoutine, which lowers power; at zero, it restores
 * the saved values, collects the lock and destroys it. The collected id and prefab come from the
 * starting power, which must be 1 or 2.
 */
using System.Collections;
using System.Collections.Generic;
using Match3Engine.ObjectPool;
using UnityEngine;

namespace Match3Engine
{
    public class Lock : ChipBehaviour
    {
        [SerializeField]
        private Animation _animationController;
        
        public Slot slot;
        public int power;
        public Sprite[] sprites;

        protected bool _defSlotGravity;
        protected bool _defChipLockSwap;
        protected bool _defChipLockDestroy;
        protected bool _defChipLockGravity;
        protected bool _defChipLockReplace;
        
        private SpriteRenderer _sr;
        private int _eventCountBorn = 0;
        
        private Constants.ChipType _lockType;
        
        /// <summary>
        /// One sprite for each power level.
        /// </summary>
        public int MaxPower => sprites.Length;
        
        public Animation AnimationController => _animationController;
        
        void Awake()
        {
            _sr = GetComponent<SpriteRenderer>();
            _eventCountBorn = SessionAssistant.EventCount;
            
            FieldAssistant.main.CacheItem(this);
        }
    
        void OnDestroy()
        {
            FieldAssistant.main.RemoveCachedItem(this);
        }

        public override Chip GetChip()
        {
            return slot.GetChip();
        }

        public void Initialize()
        {
            // With positive power the slot must hold a chip, because its lock flags are read and
            // set here.
            if (0 < power)
            {
                _sr.sprite = sprites[power - 1];
                _defSlotGravity = slot.gravity;
                slot.gravity = false;
                var chip = GetChip();
                _defChipLockSwap = chip.LockSwap;
                _defChipLockDestroy = chip.LockDestroy;
                _defChipLockGravity = chip.LockGravity;
                _defChipLockReplace = chip.LockReplace;
                chip.LockSwap = true;
                chip.LockDestroy = true;
                chip.LockGravity = true;
                chip.LockReplace = true;
                // Runs after slot.gravity has been switched off.
                SlotGravity.Reshading();
            }

            // Any power other than 1 or 2, including 0, throws here. The type is stored only once,
            // so later changes to power do not change the collected type.
            _lockType = GetLockType(power);
        }

        public void SetLockPower(int power)
        {
            // Only the local value is clamped. At 0 the sprite is left unchanged.
            power = Mathf.Max(0, power);
            if (0 < power)
            {
                _sr.sprite = sprites[power - 1];
            }
        }

        public bool ProcessMatchIn()
        {
            return DoDestroy();
        }

        public bool ProcessExplodeIn()
        {
            return DoDestroy();
        }

        public bool ProcessMatchNear(int nearId)
        {
            // Reacts to a neighbouring match only when the slot holds a chip marked friable;
            // otherwise it returns false.
            return GetChip() && GetChip().friable && DoDestroy();
        }

        private bool DoDestroy()
        {
            _eventCountBorn = SessionAssistant.EventCount;
            
            // The routine has no yield before its end, so it runs to completion inside this call.
            StartCoroutine(DestroyRoutine());
            return true;
        }

        private IEnumerator DestroyRoutine()
        {
            ContentAssistant.main.GetItem("RopeCrush", transform.position);
            AudioAssistant.Shot("RopeCrush");
            
            // Example: with power 2, the first hit shows sprites[0], and the second hit restores
            // the saved values and collects a TwoLevelLock.
            power--;
            SetLockPower(power);

            if (power <= 0)
            {
                slot.gravity = _defSlotGravity;
                var chip = GetChip();
                // Without a chip, the saved flags are not restored and only a log line is written.
                if (chip)
                {
                    chip.LockSwap = _defChipLockSwap;
                    chip.LockDestroy = _defChipLockDestroy;
                    chip.LockGravity = _defChipLockGravity;
                    chip.LockReplace = _defChipLockReplace;
                }
                else
                {
                    Debug.Log("[Lock.TryDestroyFunction]:::  Chip is null or missing reference!");
                }

                // The collect id is the lock type's numeric value.
                SessionAssistant.logic.Collect(new CollectItemData()
                {
                    id = (int) _lockType,
                    item = transform,
                    bornPos = transform.position,
                    prefabName = GetLockLevelPrefab(_lockType),
                    upScale = 1f,
                });

                Destroy(this.gameObject);
            }
            yield break;
        }

        private Constants.ChipType GetLockType(int level)
        {
            Constants.ChipType lockType;
            if (level == 1)
            {
                lockType = Constants.ChipType.OneLevelLock;
            }
            else if (level == 2)
            {
                lockType = Constants.ChipType.TwoLevelLock;
            }
            else
            {
                // Only levels 1 and 2 map to a lock type.
                throw new System.ArgumentOutOfRangeException("Lock type index must be 1 or 2");
            }

            return lockType;
        }

        private string GetLockLevelPrefab(Constants.ChipType lockType)
        {
            string prefab;
            switch (lockType)
            {
                case Constants.ChipType.OneLevelLock:
                    prefab = "LockOneLevelCollectEffect";
                    break;
                case Constants.ChipType.TwoLevelLock:
                    prefab = "LockTwoLevelCollectEffect";
                    break;
                default:
                    // Any other type throws.
                    throw new System.ArgumentOutOfRangeException("Lock type must be OneLevelLock or TwoLevelLock");
            }

            return prefab;
        }
    }
}
