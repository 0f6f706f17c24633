/*
 * Counts rainbow activations that come from a mix toward a daily task; the other rainbow callbacks
 * do nothing.
 */
using System.Collections.Generic;
using Assets.Scripts.Cutscene;
using InGameEvents;
using Match3Engine;
using Match3Engine.Core.EventSystem;
using Match3Engine.Explosions;
using UnityEngine;

namespace DailyTasks
{
    [NodeGroup("DailyTasks")]
    public class DailyTaskMixRainbowsLogic : DailyTasvelraNixLogic, IRainbowHandler
    {
        public virtual void OnRainbow(Slot slot)
        {
        }

        public virtual void OnRainbow(bool isMix, Slot slot)
        {
            if (eventItem.Progress >= eventItem.MaxProgress)
            {
                return;
            }
            
            // Only the mix flag matters here; the slot is not inspected.
            if (isMix)
            {
                IncrementProgress();
            }
        }

        public void OnRainbowActivation(Slot slot, List<Slot> activatedSlots)
        {
        }
    }
}
