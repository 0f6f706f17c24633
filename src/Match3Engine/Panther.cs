/*
 * A board chip that walks from slot to slot, with facing and movement shown through animator
 * triggers. MoveTo stores the destination in lastSlot and starts a coroutine. The coroutine slides
 * the transform toward the target slot at moveSpeed, scaled by the animator's moveSpeedMultiplier
 * float. It then attaches the chip to that slot, shifts the seamless field and calls the caller's
 * callback with the start and end slots. Awake caches every animator parameter hash and registers
 * the chip in FieldAssistant's item cache, and OnDestroy removes it from that cache.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Match3Engine
{
    public class Panther : Chip
    {
        [SerializeField] private Animator _animator;

        private Vector2 _lookDirection = Vector2.zero;

        private int _meowHash;
        private int _moveSpeedMultiplierHash;
        private int _lookRightHash;
        private int _lookLeftHash;
        private int _lookUpHash;
        private int _lookDownHash;
        private int _moveRightHash;
        private int _moveLeftHash;
        private int _moveUpHash;
        private int _moveDownHash;

        /// <summary>
        /// Set to the destination as soon as a move starts, before the chip is attached there, so
        /// the panther controller can reattach the chip here if it is found without a slot.
        /// </summary>
        public Slot lastSlot;

        /// <summary>
        /// Looked up in MoveField until it is found, then kept.
        /// </summary>
        private SeamlessMatch3MiniLogic seamlessLogic;

        public Vector2 LookDirection { get { return _lookDirection; } }

        public float moveSpeed = 5.0f;
        public int minFieldOffset = 2;

        protected override void Awake()
        {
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

        protected override void OnDestroy()
        {
            FieldAssistant.main.RemoveCachedItem(this);
        }

        /// <summary>
        /// Overridden with an empty body, so the base Chip Update does not run for the panther.
        /// </summary>
        protected override void Update()
        {
        }

        /// <summary>
        /// Also empty, so none of the base hiding behaviour runs.
        /// </summary>
        public override void HideChip()
        {

        }

        public void MoveTo(Slot target, UnityAction<Slot, Slot> callback)
        {
            lastSlot = target;
            // The move starts from the current parent slot, so the chip must be attached to a slot
            // when this is called.
            StartCoroutine(MoveToRoutine(parentSlot.slot, target, callback));
        }

        public void Meow()
        {
            _animator.SetTrigger(_meowHash);
        }

        protected override bool DoClick(global::Core.InputModule.Handlers.IHandlerVisitor visitor)
        {
            visitor.OnClick(this);
            return true;
        }

        private IEnumerator MoveToRoutine(Slot fromSlot, Slot toSlot, UnityAction<Slot, Slot> callback)
        {
            // Only the sign of each axis of this world-space offset matters, because it only
            // selects one move trigger.
            Vector2 moveDirection = toSlot.transform.position - fromSlot.transform.position;
            SetMoveDirection(moveDirection);

            // Vector3.MoveTowards lands exactly on the target once the remaining distance fits in
            // one step, which is what ends this exact-equality loop. While the animator multiplier
            // reads zero, the chip does not advance.
            while (transform.position != toSlot.transform.position)
            {
                float speedMultiplier = _animator.GetFloat(_moveSpeedMultiplierHash);
                transform.position = Vector3.MoveTowards(transform.position, toSlot.transform.position, moveSpeed * speedMultiplier * Time.deltaTime);
                yield return new WaitForEndOfFrame();
            }
            // The chip is attached first so that MoveField reads the new X and the callback finds
            // the panther already in toSlot.
            toSlot.SetChip(this);
            MoveField();

            if (callback != null)
                callback(fromSlot, toSlot);
        }

        public void SetLookDirection(Vector2 direction)
        {
            // A zero vector is ignored and the stored direction is kept. X is tested before Y, so
            // (1, 1) fires lookRight and (0, -1) fires lookDown.
            if (direction.sqrMagnitude > 0.0f)
            {
                _lookDirection = direction;
                if (direction.x > 0.0f)
                    _animator.SetTrigger(_lookRightHash);
                else if (direction.x < 0.0f)
                    _animator.SetTrigger(_lookLeftHash);
                else if (direction.y > 0.0f)
                    _animator.SetTrigger(_lookUpHash);
                else if (direction.y < 0.0f)
                    _animator.SetTrigger(_lookDownHash);
            }
        }

        /// <summary>
        /// Chooses a trigger the same way as SetLookDirection, but leaves LookDirection unchanged.
        /// </summary>
        public void SetMoveDirection(Vector2 direction)
        {
            if (direction.sqrMagnitude > 0.0f)
            {
                if (direction.x > 0.0f)
                    _animator.SetTrigger(_moveRightHash);
                else if (direction.x < 0.0f)
                    _animator.SetTrigger(_moveLeftHash);
                else if (direction.y > 0.0f)
                    _animator.SetTrigger(_moveUpHash);
                else if (direction.y < 0.0f)
                    _animator.SetTrigger(_moveDownHash);
            }
        }

        private void MoveField()
        {
            // Unity's implicit bool check repeats the lookup until a SeamlessMatch3MiniLogic
            // exists. Without one, the field is never moved.
            if (!seamlessLogic)
            {
                seamlessLogic = SessionAssistant.logic.GetMatch3MiniLogic<SeamlessMatch3MiniLogic>();
            }

            if (!seamlessLogic)
                return;

            int offset = 0;

            // An offset is worked out only for rightward scrolling. With minFieldOffset 2, X = 5
            // gives 3, and X of 2 or less returns without a call. Any other direction calls
            // MoveField(0).
            if (seamlessLogic.MoveDirection == MoveDirection.Right)
            {
                if (X <= minFieldOffset)
                    return;
                offset = X - minFieldOffset;
            }

            seamlessLogic.MoveField(offset);
        }
    }
}
