/*
 * A board chip that walks itself from its current slot to a neighbouring target slot and drives an
 * Animator through look, move and meow triggers. Awake hashes every animator parameter name once
 * and adds the chip to the FieldAssistant cache. OnDestroy removes it from that cache. MoveTo
 * captures the current slot, fires the move trigger that matches the direction, and steps the
 * transform toward the target each frame. On arrival it hands itself to the target slot and
 * reports both slots through the callback. Update and HideChip are empty overrides, so the base
 * behaviour of both is not run. Clicks are passed to the input visitor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Match3Engine {
    public class Kangaroo : Chip {
        [SerializeField] Animator _animator;
        /// <summary>
        /// Holds the last non-zero vector given to SetLookDirection. It stays zero until the first
        /// such call.
        /// </summary>
        Vector2 _lookDirection;
        int _meowHash, _moveSpeedMultiplierHash,
            _lookRightHash, _lookLeftHash, _lookUpHash, _lookDownHash,
            _moveRightHash, _moveLeftHash, _moveUpHash, _moveDownHash;

        /// <summary>
        /// World units per second, scaled each frame by the animator's moveSpeedMultiplier.
        /// </summary>
        public float moveSpeed = 5.0f;

        public Vector2 LookDirection {
            get {
                return _lookDirection;
            }
        }

        protected override void Awake() {
            _meowHash = Animator.StringToHash("meow");
            _moveSpeedMultiplierHash = Animator.StringToHash("moveSpeedMultiplier");

            _lookRightHash = Animator.StringToHash("lookRight");
            _lookLeftHash = Animator.StringToHash("lookLeft");
            _lookUpHash = Animator.StringToHash("lookUp");
            _lookDownHash = Animator.StringToHash("lookDown");

            _moveRightHash = Animator.StringToHash("moveRight");
            _moveLeftHash = Animator.StringToHash("moveLeft");
            _moveUpHash = Animator.StringToHash("moveUp");
            _moveDownHash = Animator.StringToHash("moveDown");

            FieldAssistant.main.CacheItem(this);
        }

        protected override void OnDestroy() {
            FieldAssistant.main.RemoveCachedItem(this);
        }

        protected override void Update() {
        }

        public override void HideChip() {
        }

        public void MoveTo(Slot target, UnityAction<Slot, Slot> callback) {
            // The start slot is read when the call is made, before the chip moves, so the callback
            // gets the slot it left.
            StartCoroutine(MoveToRoutine(parentSlot.slot, target, callback));
        }

        public void Meow() {
            _animator.SetTrigger(_meowHash);
        }

        protected override bool DoClick(global::Core.InputModule.Handlers.IHandlerVisitor visitor) {
            visitor.OnClick(this);
            return true;
        }

        IEnumerator MoveToRoutine(Slot fromSlot, Slot toSlot, UnityAction<Slot, Slot> callback) {
            Vector3 moveDirection = toSlot.transform.position - fromSlot.transform.position;
            SetMoveDirection(moveDirection);

            while (transform.position != toSlot.transform.position) {
                // The multiplier is read every frame, so the current animation state sets the
                // pace.
                var speedMultiplier = _animator.GetFloat(_moveSpeedMultiplierHash);
                // MoveTowards never overshoots, so the loop ends exactly on the target position.
                // For example, speed 5, multiplier 1 and deltaTime 0.02 advance 0.1 units per
                // frame.
                transform.position = Vector3.MoveTowards(transform.position, toSlot.transform.position, moveSpeed * speedMultiplier * Time.deltaTime);
                yield return new WaitForEndOfFrame();
            }

            // The target slot takes the chip only after the walk ends, so the board keeps the old
            // slot during the animation.
            toSlot.SetChip(this);

            callback?.Invoke(fromSlot, toSlot);
        }

        /// <summary>
        /// A zero vector is ignored and the previous look direction is kept. Horizontal sign wins
        /// over vertical: (1, 1) fires lookRight, and only a vector with x = 0 can fire lookUp or
        /// lookDown.
        /// </summary>
        public void SetLookDirection(Vector2 direction) {
            if(0 < direction.sqrMagnitude) {
                _lookDirection = direction;
                if(0 < direction.x) {
                    _animator.SetTrigger(_lookRightHash);
                }
                else if(direction.x < 0) {
                    _animator.SetTrigger(_lookLeftHash);
                }
                else if(0 < direction.y) {
                    _animator.SetTrigger(_lookUpHash);
                }
                else if(direction.y < 0) {
                    _animator.SetTrigger(_lookDownHash);
                }
            }
        }

        /// <summary>
        /// Uses the same priority as SetLookDirection, but only fires a trigger and stores nothing.
        /// </summary>
        public void SetMoveDirection(Vector2 direction) {
            if(0 < direction.sqrMagnitude) {
                if(0 < direction.x) {
                    _animator.SetTrigger(_moveRightHash);
                }
                else if(direction.x < 0) {
                    _animator.SetTrigger(_moveLeftHash);
                }
                else if(0 < direction.y) {
                    _animator.SetTrigger(_moveUpHash);
                }
                else if(direction.y < 0) {
                    _animator.SetTrigger(_moveDownHash);
                }
            }
        }
    }
}
