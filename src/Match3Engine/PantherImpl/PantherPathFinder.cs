/*
 * Builds panther paths by following the direction arrows that PantherPathAbility stores on board
 * slots. GetPath starts at a slot with such an ability and steps to the neighbour in the arrow's
 * direction, adding each slot that OpenPointPath accepts. The slot last passed to OnDragonTarget
 * is let through even when it is swap-locked.
 */
using System.Collections.Generic;
using UnityEngine;
using Match3Engine.Utility.Navigation;
using Match3Engine.Core.EventSystem;
using Match3Engine.Abilities;

namespace Match3Engine.PantherImpl
{
    public class PantherPathFinder : MonoBehaviour, IPathFinder<Slot>, IDragonEventHandler
    {
        private Slot _targetSlot;

        public bool PathPoint(Slot slot)
        {
            return slot != null &&
                   slot.GetAbility<PantherPathAbility>() != null;
        }

        public void OnDragonTarget(Slot targetSlot)
        {
            _targetSlot = targetSlot;
        }

        public void GetPath(Slot start, Slot finish, ref List<Slot> path)
        {
            path.Clear();

            if (PathPoint(start) == false)
                return;

            Slot currentSlot = start;
            PantherPathAbility currentAbilaity = currentSlot.GetAbility<PantherPathAbility>();

            // A start slot with a Null arrow gives an empty path. The walk stops after adding a
            // slot with no arrow or a Null arrow, and stops before a missing or closed slot. For
            // example, start→A→B with a live chip on B gives [A].
            bool success = currentAbilaity.Direction == Side.Null;

            while (success == false)
            {
                currentSlot = currentSlot[currentAbilaity.Direction];

                if (currentSlot != null && OpenPointPath(currentSlot))
                {
                    path.Add(currentSlot);
                    currentAbilaity = currentSlot.GetAbility<PantherPathAbility>();
                    success = currentAbilaity == null || currentAbilaity.Direction == Side.Null;
                }
                else
                    success = !success;
            }
        }

        private bool OpenPointPath(Slot slot)
        {

            return slot.locked == false &&
                  (slot.GetBlock() == null || slot.GetBlock().Destroying) &&
                   slot.GetAbility<BlockAbility>() == null &&
                  (slot.GetChip() == null || slot.GetChip().IsDestroing) &&
                  (slot.GetAbility<PantherTargetAbility>() != null ||
                   slot.GetAbility<PantherPathAbility>() != null ||
                   _targetSlot == slot ||
                   slot.LockSwap == false);
        }
    }
}
