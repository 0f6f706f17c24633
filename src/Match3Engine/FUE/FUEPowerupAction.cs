/*
 * Base for tutorial steps built around two slots, centerSlot and nearSlot, giving the midpoint
 * between them in world and screen space.
 */
using UnityEngine;
using Match3Engine.Abilities;

namespace Match3Engine.FUE
{
    public abstract class FUEPowerupAction : FUEAction
    {
        protected SceneSlot centerSlot, nearSlot;

        protected virtual Vector3 GetCenterOfSwap()
        {
            // Both slots must be set; positions (0,0) and (2,0) give (1,0).
            return (centerSlot.SlotPosition +  nearSlot.SlotPosition) * 0.5f;
        }

        protected virtual Vector3 GetCenterOfSwapUI()
        {
            return (centerSlot.SlotScreenPosition +  nearSlot.SlotScreenPosition) * 0.5f;
        }
    }
}
