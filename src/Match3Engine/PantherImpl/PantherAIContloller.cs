/*
 * Moves a panther along arrow paths on the board in response to destroy events. Destroy events for
 * chips, blocks, bottles and colored items all go to OnChipDestroy. If the hit slot has a path
 * ability and no walk is running, it asks the path finder for the arrow chain from the panther's
 * slot and moves the panther one slot at a time. After each arrival, MoveToTargetCallBack collects
 * a target, takes the next step or recomputes the path. When the walk ends, it restores the facing
 * and releases the session's animate and matching counters. A spent move also retries a walk from
 * the panther's own slot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Match3Engine.Core.EventSystem;
using Match3Engine.Abilities;
using Match3Engine.Utility;

namespace Match3Engine.PantherImpl
{
    public class PantherAIContloller : MonoBehaviour, IJellyEventHandler, IBlockDestroyEventHandler, IColorBottleDestroyHandler, IColoredItemDestroyHandler
    {
        [SerializeField] private Panther _owner;
        [SerializeField] private PantherPathFinder _pathFinder;

        /// <summary>
        /// True from the start of a walk until it ends. It is toggled rather than assigned, so each
        /// branch that ends a walk must flip it exactly once.
        /// </summary>
        private bool _processing;
        /// <summary>
        /// Records whether the initial facing has been set. OnDisable clears it so the facing is
        /// set again after the controller is re-enabled.
        /// </summary>
        private bool _initialize;

        /// <summary>
        /// The remaining steps of the current walk. The path finder refills it and Dequeue consumes
        /// it.
        /// </summary>
        private List<Slot> _path = new List<Slot>();

        private void OnEnable()
        {
            EventManager.AddHandler(this);
            EventManager.AddHandler(_pathFinder);
            SessionAssistant.OnMovesCountWasChanged += OnMovesChanged;
        }

        private void OnDisable()
        {
            SessionAssistant.OnMovesCountWasChanged -= OnMovesChanged;
            EventManager.RemoveHandler(_pathFinder);
            EventManager.RemoveHandler(this);
            _initialize = false;
        }

        private void Update()
        {
            // Waits until the panther has a slot, then faces it along that slot's path arrow once.
            if(_initialize == false && _owner.parentSlot.slot != null)
            {
                _initialize = !_initialize;
                Vector2 direction = Vector2.zero;
                GetLookDirection(_owner.parentSlot.slot, ref direction);
                _owner.SetLookDirection(direction);
            }
        }

        public void OnChipDestroy(Slot targetSlot)
        {
            // The event is ignored while a walk is running or when the destroyed slot has no path
            // ability.
            if (_processing == false && _pathFinder.PathPoint(targetSlot) == true)
            {
                _processing = !_processing;

                // If the panther has no slot, it is reattached to the destination of its last move
                // before the path is computed.
                if(_owner.parentSlot == null || _owner.parentSlot.slot == null)
                {
                    _owner.lastSlot.SetChip(_owner);
                }
                _pathFinder.GetPath(_owner.parentSlot.slot, targetSlot, ref _path);

                // A null Peek result means there is no step to take. In that case the flag is set
                // back and nothing is animated.
                if (_path.Peek() != null)
                {
                    // Both counters go up once per walk and come down once in MoveToTargetCallBack
                    // when the walk ends.
                    SessionAssistant.main.animate++;
                    SessionAssistant.main.matching++;
                    _owner.MoveTo(_path.Dequeue(), MoveToTargetCallBack);
                }
                else
                {
                    _processing = !_processing;
                }
            }
        }

        public void OnBlockDestroy(Slot targetSlot)
        {
            OnChipDestroy(targetSlot);
        }

        public void OnBottleDestroy(Slot targetSlot)
        {
            OnChipDestroy(targetSlot);
        }

        public void OnDestroy(Slot targetSlot)
        {
            OnChipDestroy(targetSlot);
        }

        private void MoveToTargetCallBack(Slot fromSlot, Slot toSlot)
        {
            var pathAbility = fromSlot.GetAbility<PantherPathAbility>();
            var targetAbility = _owner.parentSlot.slot.GetAbility<PantherTargetAbility>();

            // Progress handlers hear about every step, not only the last one.
            EventManager.Notify<IAnimalProgressHandler>(n => n.OnAnimalDoMove(toSlot));

            // Reaching a slot with a target ability ends the walk, even if steps are still left in
            // _path.
            if(targetAbility != null)
            {                
                targetAbility.Collect();
                Vector2 direction = GetLookDirection(fromSlot, toSlot);
                _owner.SetLookDirection(direction);

                SessionAssistant.main.animate--;
                SessionAssistant.main.matching--;
                _processing = !_processing;
            }
            else if(_path.Peek() != null)
            {
                _owner.MoveTo(_path.Dequeue(), MoveToTargetCallBack);
            }
            else
            {
                // Once the list is used up, the path is recomputed from the current slot. This
                // lets the walk take steps that were closed when it began but have opened since.
                _pathFinder.GetPath(_owner.parentSlot.slot , null, ref _path);
                if(_path.Peek() != null)
                {
                    _owner.MoveTo(_path.Dequeue(), MoveToTargetCallBack);
                }
                else
                {
                    Vector2 direction = GetLookDirection(fromSlot, toSlot);
                    _owner.SetLookDirection(direction);

                    SessionAssistant.main.animate--;
                    SessionAssistant.main.matching--;
                    _processing = !_processing;
                }
            }
        }

        private Vector2 GetLookDirection(Slot prevSlot, Slot parentSlot)
        {
            Vector2 direction = Vector2.zero;

            // Uses the arrow on the slot just reached when there is one. Otherwise it falls back
            // to the world-space step from prevSlot, so a move one slot to the left gives a
            // negative x and fires lookLeft.
            if (GetLookDirection(parentSlot, ref direction) == false)
            {
                Vector3 parentPosition = parentSlot.transform.position;
                direction.Set(parentPosition.x - prevSlot.transform.position.x, parentSlot.transform.position.y - prevSlot.transform.position.y);
            }

            return direction;
        }

        private bool GetLookDirection(Slot parentSlot, ref Vector2 direction)
        {
            var ability = parentSlot.GetAbility<PantherPathAbility>();

            // Returns true only when the slot's arrow points at an existing neighbour, and then
            // gives the grid offset to it. An arrow toward a missing neighbour copies the
            // panther's current facing and returns false. No arrow leaves direction untouched.
            if (ability != null && ability.Direction != Side.Null)
            {
                var nextSlot = parentSlot[ability.Direction];

                if (nextSlot != null)
                {
                    direction.Set(nextSlot.x - parentSlot.x, nextSlot.y - parentSlot.y);
                    return true;
                }

                direction = _owner.LookDirection;
            }
            return false;
        }

        private void OnMovesChanged(int prevMoves, int newMoves)
        {
            // Only a decrease, meaning a move was spent, starts the check.
            if(prevMoves > newMoves)
            {
                StartCoroutine(CheckEmptySlots());
            }
        }

        private IEnumerator CheckEmptySlots()
        {
            // After the Utils.WaitFor on CanIFinish, the walk check runs from the panther's own
            // slot. This lets a panther standing on a path slot advance without a destroy event.
            yield return Utils.WaitFor(SessionAssistant.main.CanIFinish, 0.1f);
            OnChipDestroy(_owner.parentSlot.slot);
        }

    }
}
