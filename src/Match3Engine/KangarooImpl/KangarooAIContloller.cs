/*
 * Makes the kangaroo walk a path of slots whenever something is destroyed on a slot carrying a
 * KangarooPathAbility. While enabled, it registers itself and the path finder with EventManager
 * and listens for changes in the move count. A destroy event starts a walk only if none is
 * running. It asks the path finder for a route from the kangaroo's slot and moves one slot at a
 * time through Kangaroo.MoveTo, and each arrival re-enters MoveToTargetCallBack. The
 * SessionAssistant animate and matching counters are raised once when a walk starts and lowered
 * once when it ends. _processing ties these two points together.
 */
using System.Collections;
using System.Collections.Generic;
using Match3Engine.Abilities;
using Match3Engine.Core.EventSystem;
using Match3Engine.Utility;
using UnityEngine;

namespace Match3Engine.KangarooImpl {
    public class KangarooAIContloller : MonoBehaviour, IJellyEventHandler, IBlockDestroyEventHandler, IColorBottleDestroyHandler, IColoredItemDestroyHandler {
        [SerializeField] Kangaroo _owner;
        [SerializeField] KangarooPathFinder _pathFinder;
        List<Slot> _path = new List<Slot>();
        /// <summary>
        /// True from the first step of a walk until the callback ends it. Destroy events that
        /// arrive meanwhile are dropped.
        /// </summary>
        bool _processing = false;
        /// <summary>
        /// Set once the kangaroo has a slot and its first look direction has been applied.
        /// OnDisable clears it, so the look is applied again after re-enabling.
        /// </summary>
        bool _initialize = false;

        void OnEnable() {
            EventManager.AddHandler(this);
            EventManager.AddHandler(_pathFinder);

            SessionAssistant.OnMovesCountWasChanged += OnMovesChanged;
        }

        void OnDisable() {
            SessionAssistant.OnMovesCountWasChanged -= OnMovesChanged;

            EventManager.RemoveHandler(_pathFinder);
            EventManager.RemoveHandler(this);
            _initialize = false;
        }

        void Update() {
            // parentSlot.slot can still be null right after spawning, so the first look is
            // deferred to the first frame that has a slot.
            if(!_initialize && _owner.parentSlot.slot != null) {
                _initialize = !_initialize;
                Vector2 look = Vector2.zero;
                // If the slot has no usable path arrow, look stays zero and SetLookDirection
                // ignores it.
                GetLookDirection(_owner.parentSlot.slot, ref look);
                _owner.SetLookDirection(look);
            }
        }

        public void OnChipDestroy(Slot targetSlot) {
            if(!_processing && _pathFinder.PathPoint(targetSlot)) {
                _processing = !_processing;

                // The path starts at the kangaroo's own slot and not at the destroyed slot. The
                // path finder does not use the finish argument.
                _pathFinder.GetPath(_owner.parentSlot.slot, targetSlot, ref _path);
                // A null Peek is treated as no first step, and the walk is cancelled by flipping
                // _processing back.
                if(_path.Peek() != null) {
                    SessionAssistant.main.animate++;
                    SessionAssistant.main.matching++;
                    _owner.MoveTo(_path.Dequeue(), MoveToTargetCallBack);
                }
                else {
                    _processing = !_processing;
                }
            }
        }

        /// <summary>
        /// Block, bottle and colored-item destroy events all take the same route as a chip destroy.
        /// </summary>
        public void OnBlockDestroy(Slot targetSlot) {
            OnChipDestroy(targetSlot);
        }

        public void OnBottleDestroy(Slot targetSlot) {
            OnChipDestroy(targetSlot);
        }

        public void OnDestroy(Slot targetSlot) {
            OnChipDestroy(targetSlot);
        }

        /// <summary>
        /// Runs after each single step. If the new slot has a KangarooTargetAbility, the kangaroo
        /// collects it and the walk ends. Otherwise it takes the next queued slot. If none is left,
        /// it rebuilds the path from where it stands, because slots that were closed when the path
        /// was built may be open now. If that rebuild is also empty, the walk ends there.
        /// </summary>
        void MoveToTargetCallBack(Slot fromSlot, Slot toSlot) {
            KangarooPathAbility fromAbility = fromSlot.GetAbility<KangarooPathAbility>();
            KangarooTargetAbility targetAbility = _owner.parentSlot.slot.GetAbility<KangarooTargetAbility>();
            if(targetAbility != null) {
                targetAbility.Collect();
                var look = GetLookDirection(fromSlot, toSlot);
                _owner.SetLookDirection(look);
                // Balances the increments made in OnChipDestroy, together with the same pair in
                // the final else branch.
                SessionAssistant.main.animate--;
                SessionAssistant.main.matching--;
                _processing = !_processing;
            }
            else if(_path.Peek() != null) {
                _owner.MoveTo(_path.Dequeue(), MoveToTargetCallBack);
            }
            else {
                _pathFinder.GetPath(_owner.parentSlot.slot, null, ref _path);
                if(_path.Peek() != null) {
                    _owner.MoveTo(_path.Dequeue(), MoveToTargetCallBack);
                }
                else {
                    var look = GetLookDirection(fromSlot, toSlot);
                    _owner.SetLookDirection(look);
                    SessionAssistant.main.animate--;
                    SessionAssistant.main.matching--;
                    _processing = !_processing;
                }
            }
        }

        /// <summary>
        /// Prefers the direction of the path arrow on the slot just reached. Otherwise it uses the
        /// world-space offset from the previous slot. For example, moving from x 0 to x 1 at equal
        /// height gives (1, 0), which fires lookRight.
        /// </summary>
        Vector2 GetLookDirection(Slot prevSlot, Slot parentSlot) {
            Vector2 look = Vector2.zero;
            if(!GetLookDirection(parentSlot, ref look)) {
                Vector2 direction = parentSlot.transform.position;
                look.Set(direction.x - prevSlot.transform.position.x,
                    parentSlot.transform.position.y - prevSlot.transform.position.y);
            }
            return look;
        }

        /// <summary>
        /// Returns true only when the slot has an arrow pointing at an existing neighbour, and
        /// gives that direction in grid steps. For example, slot (3, 4) with neighbour (3, 5) gives
        /// (0, 1). When the neighbour is missing, the kangaroo's current look is copied in but
        /// false is returned.
        /// </summary>
        bool GetLookDirection(Slot parentSlot, ref Vector2 direction) {
            var ability = parentSlot.GetAbility<KangarooPathAbility>();
            if(ability != null && ability.Direction != Side.Null) {
                var targetSlot = parentSlot[ability.Direction];
                if(targetSlot != null) {
                    direction.Set(targetSlot.x - parentSlot.x, targetSlot.y - parentSlot.y);
                    return true;
                }
                else {
                    direction = _owner.LookDirection;
                    return false;
                }
            }
            return false;
        }

        void OnMovesChanged(int prevMoves, int newMoves) {
            // Runs only when the move count drops, that is, after a move was spent.
            if(prevMoves > newMoves) {
                StartCoroutine(CheckEmptySlots());
            }
        }

        /// <summary>
        /// Waits through Utils.WaitFor on SessionAssistant.main.CanIFinish, then treats the
        /// kangaroo's own slot as destroyed. This lets it continue along its path after a move even
        /// without a new destroy event.
        /// </summary>
        IEnumerator CheckEmptySlots() {
            yield return Utils.WaitFor(SessionAssistant.main.CanIFinish, 0.1f);
            OnChipDestroy(_owner.parentSlot.slot);
        }
    }
}
