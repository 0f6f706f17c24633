/*
 * Base for powerup FUE actions: it holds a center and a near slot and gives their midpoint in slot
 * space and in screen space.
 */
using UnityEngine;

namespace Match3Engine.NewFUE
{
    public abstract class FUEPowerupAction : FUEAction
    {
        protected SceneSlot centerSlot;
        protected SceneSlot nearSlot;

        /// <summary>
        /// Both centerSlot and nearSlot must be assigned before this is called.
        /// </summary>
        protected virtual Vector3 GetCenterOfSwap()
        {
            return ((centerSlot.SlotPosition + nearSlot.SlotPosition) * 0.5f);
        }

        protected virtual Vector3 GetCenterOfSwapUI()
        {
            // Screen-space midpoint, unlike GetCenterOfSwap which uses slot positions.
            return ((centerSlot.SlotScreenPosition + nearSlot.SlotScreenPosition) * 0.5f);
        }
    }
}
