/*
 * Moves chips between paired portals. A portal with negative id becomes an input and runs a
 * coroutine. Each time gravity is allowed, that coroutine checks whether the chip on its slot can
 * leave, and teleports it onto the connected portal's slot if that slot is empty. Output portals
 * are only rotated 180 degrees. During a teleport both slots are locked, the session's animate
 * counter is raised, and the chip carries a temporary FullLockAbility tracked in _workChipDef.
 */
using System.Collections;
using System.Collections.Generic;
using Match3Engine.Abilities;
using Match3Engine.Extension;
using UnityEngine;

namespace Match3Engine
{
    public class Portal : Immovable
    {
        public Slot slot;
        public Sprite[] sprites;

        public bool isInput;
        public Portal Connected;

        /// <summary>
        /// Read fresh from the slot on every access, never cached.
        /// </summary>
        private Chip _chip
        {
            get { return GetChip(); }
        }
            

        /// <summary>
        /// Loop flag for MainRoutine; it is set only in OnDestroy, which ends the loop.
        /// </summary>
        private bool _workDone;
        const float _defaultTeleportTime = 0.2f;

        private Dictionary<Chip, FullLockAbility> _workChipDef;
        private Coroutine _mainRoutine;
        
        
        public override void Initialize()
        {
            // A negative id marks the input side. Connected must be assigned on input portals,
            // because MainRoutine reads it unchecked.
            if (id < 0)
            {
                isInput = true;
                
                _workChipDef = new Dictionary<Chip, FullLockAbility>();

                // The guard keeps a second loop from starting if OnEnable already started one.
                if (_mainRoutine == null)
                {
                    _mainRoutine = StartCoroutine(MainRoutine());    
                }
            }
            else
            {
                // Output portals get no coroutine; they only face the opposite way.
                transform.Rotate(Vector3.forward * 180f);
            }
        }

        public override Chip GetChip()
        {
            return slot.GetChip();
        }

        void Awake()
        {
            _workDone = false;
        }

        void OnEnable()
        {
            if (isInput)
            {
                // The running loop is replaced, so at most one MainRoutine runs per portal after
                // re-enabling.
                if (_mainRoutine != null)
                {
                    StopCoroutine(_mainRoutine);
                    _mainRoutine = StartCoroutine(MainRoutine());
                }
                else
                {
                    _mainRoutine = StartCoroutine(MainRoutine());
                }
            }
        }

        private void OnDestroy()
        {
            _workDone = true;
            _workChipDef = null;
        }

        IEnumerator MainRoutine()
        {
            while (!_workDone)
            {
                // The loop waits until the session allows gravity, then tests the teleport
                // conditions once per pass.
                yield return new WaitWhile(() => !SessionAssistant.main.CanIGravity());

                // The chip must be present, not being destroyed, not collapsing into a powerup,
                // not moving and not gravity-locked. Both slots must pass SlotGravityUnlocked, and
                // the output slot must hold no chip.
                if (_chip != null && !_chip.IsDestroing && !_chip.collapseToPowerup && !_chip.move &&
                    ChipGravityUnlocked(_chip) && SlotGravityUnlocked(slot) &&
                    Connected._chip == null && SlotGravityUnlocked(Connected.slot))
                {
                    yield return TeleportChip();
                    
                }
            }
        }
        /// <summary>
        /// The work from the locks to the unlocks runs without yielding, so the animate counter and
        /// slot locks go up and down within one frame.
        /// </summary>
        IEnumerator TeleportChip()
        {
            SessionAssistant.main.animate++;

            slot.locked = true;
            Connected.slot.locked = true;
            
            var chip = GetChip();
            LockChip(chip);

            // The chip is snapped to the output slot's position, with no travel tween; the
            // "ChipBorn" animation plays there instead.
            chip.transform.position = Connected.slot.transform.position;
            // Slot.SetChip also writes the chip's id into the field grid for the output cell.
            Connected.slot.SetChip(chip);
            chip.animController.PlayAnimation( "ChipBorn", false );
            
            UnlockChip(chip);
            
            Connected.slot.locked = false;
            slot.locked = false;
            
            SessionAssistant.main.animate--;
            yield return null;
        }

        void LockChip(Chip chip)
        {
            var fullLock = ContentAssistant.main.GetItem<FullLockAbility>("FullLockAbility");
            chip.AddAbility(fullLock, true);
            // Dictionary.Add throws if the chip is already tracked, so each LockChip must be
            // followed by UnlockChip for the same chip.
            _workChipDef.Add(chip, fullLock);
        }
        
        void UnlockChip(Chip chip)
        {
            var fullLock = _workChipDef[chip];
            _workChipDef.Remove(chip);
            chip.RemoveAbility(fullLock);
            // The ability's GameObject is destroyed as well as detached, since a new one is
            // fetched on every teleport.
            Destroy(fullLock.gameObject);
        }

        bool SlotGravityUnlocked(Slot checkedSlot)
        {
            // A slot passes only if it is not locked, has gravity enabled and has LockGravity
            // false.
            return checkedSlot.locked == false && checkedSlot.gravity && !checkedSlot.LockGravity;
        }

        bool ChipGravityUnlocked(Chip checkedChip)
        {
            return !checkedChip.LockGravity;
        }
    }
}
