/*
 * Builds the kangaroo's route by following the Side stored in each slot's KangarooPathAbility,
 * from one neighbour to the next. It stops at a slot with no arrow, with no ability, or that
 * OpenPointPath rejects. It also remembers the slot from the latest dragon-target event, and
 * OpenPointPath lets that slot through even when its LockSwap is set.
 */
using System.Collections.Generic;
using Match3Engine.Abilities;
using Match3Engine.Core.EventSystem;
using Match3Engine.Utility.Navigation;
using UnityEngine;

namespace Match3Engine.KangarooImpl {
    public class KangarooPathFinder : MonoBehaviour, IPathFinder<Slot>, IDragonEventHandler {
        Slot _targetSlot;

        public bool PathPoint(Slot slot) {
            return slot != null && slot.GetAbility<KangarooPathAbility>() != null;
        }

        public void OnDragonTarget(Slot targetSlot) {
            _targetSlot = targetSlot;
        }

        /// <summary>
        /// The caller's list is cleared and reused, and the start slot itself is not added. For
        /// example, start → A → B, where B's arrow is Side.Null, yields [A, B]. A start slot with
        /// no arrow yields an empty list.
        /// </summary>
        public void GetPath(Slot start, Slot finish, ref List<Slot> path) {
            path.Clear();
            if(PathPoint(start)) {
                Slot slot = start;
                var ability = slot.GetAbility<KangarooPathAbility>();
                var processing = ability.Direction == Side.Null;
                while(!processing) {
                    slot = slot[ability.Direction];
                    if(slot != null && OpenPointPath(slot)) {
                        path.Add(slot);
                        ability = slot.GetAbility<KangarooPathAbility>();
                        processing = ability == null || ability.Direction == Side.Null;
                    }
                    else {
                        // A missing or closed neighbour flips processing to true and ends the walk
                        // without adding that slot.
                        processing = !processing;
                    }
                }
            }
        }

        /// <summary>
        /// A slot is open only if it is unlocked, has no BlockAbility, and holds no block or chip
        /// unless that block or chip is already being destroyed. It must also have a path ability,
        /// be the dragon target, or have LockSwap off.
        /// </summary>
        bool OpenPointPath(Slot slot) {
            return slot.locked == false
                && (slot.GetBlock() == null || slot.GetBlock().Destroying)
                && slot.GetAbility<BlockAbility>() == null
                && (slot.GetChip() == null || slot.GetChip().IsDestroing)
                && (slot.GetAbility<KangarooPathAbility>() != null || _targetSlot == slot || slot.LockSwap == false);
        }
    }
}
