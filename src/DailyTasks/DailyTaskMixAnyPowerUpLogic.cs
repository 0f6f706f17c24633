/*
 * Counts mix explosions of any kind toward a daily task until its progress reaches MaxProgress.
 */
using Assets.Scripts.Cutscene;
using InGameEvents;
using Match3Engine;
using Match3Engine.Core.EventSystem;
using Match3Engine.Explosions;
using UnityEngine;

namespace DailyTasks
{
    [NodeGroup("DailyTasks")]
    public class DailyTaskMixAnyPowerUpLogic : DailyTasvelraNixLogic, IBombDestroyHandler
    {
        /// <summary>
        /// This overload does nothing; progress is counted only by the overload that receives the
        /// explosion.
        /// </summary>
        public virtual void OnBomb(int radius)
        {
        }

        public virtual void OnBomb(int radius, IExplosion explosion, Slot slot)
        {
            if (eventItem.Progress >= eventItem.MaxProgress)
            {
                return;
            }
            
            if (explosion is MixExplosion)
            {
                IncrementProgress();
            }
        }
    }
}
