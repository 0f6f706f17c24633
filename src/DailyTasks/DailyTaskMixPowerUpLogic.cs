/*
 * Counts mix explosions whose two radii match the configured radiusA and radiusB pair toward a
 * daily task.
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
    public class DailyTaskMixPowerUpLogic : DailyTasvelraNixLogic, IBombDestroyHandler
    {
        [SerializeField] protected int radiusA;

        [SerializeField] protected int radiusB;

        public virtual void OnBomb(int radius)
        {
        }

        public virtual void OnBomb(int radius, IExplosion explosion, Slot slot)
        {
            // Further events are ignored once the stored progress reaches MaxProgress.
            if (eventItem.Progress >= eventItem.MaxProgress)
            {
                return;
            }
            
            if (explosion is MixExplosion)
            {
                ExplosionRadius explosionRadius = ((MixExplosion) explosion).GetExplosionRadius();

                // The order does not matter: with radiusA 1 and radiusB 2, an explosion that
                // reports radii 2 and 1 also counts.
                if ((explosionRadius.radiusA == radiusA && explosionRadius.radiusB == radiusB)
                    || (explosionRadius.radiusA == radiusB && explosionRadius.radiusB == radiusA))
                {
                    IncrementProgress();
                }
            }
        }
    }
}
