/*
 * Applies an explosion around a slot using tables of offsets. Every cell in the explosion map gets
 * a force-based impulse on its chip and a delayed ProcessExplode. When an impulse map is given,
 * its cells get only an impulse. Do waits for the longest impulse duration returned by the chips
 * in the explosion map.
 */
using UnityEngine;
using System.Collections;
using static Match3Engine.Core.Ability.Interact;

namespace Match3Engine.Explosions
{
    public class CrossExplosion
    {
        private readonly int[,] _explosionMap;
        private readonly int[,] _impulseMap;
        private readonly float _force;
        private readonly float _duration;
        private Core.Ability.Interact.Explosion _explosionType;

        public CrossExplosion(int[,] explosionMap, int[,] impulseMap, float force, float duration, Core.Ability.Interact.Explosion type)
        {
            _explosionMap = explosionMap;
            _impulseMap = impulseMap;
            _force = force;
            _duration = duration;

            _explosionType = type;
        }

        public IEnumerator Do(Slot explosionSlot)
        {
            float explosionMaxDelay = DoExplosionStress(explosionSlot);
            // The impulse pass is optional; a null impulse map leaves only the stress pass.
            if (_impulseMap != null)
            {
                DoExplosionImpulse(explosionSlot);
            }

            yield return new WaitForSeconds(explosionMaxDelay);
        }

        /// <summary>
        /// This is basic explosion logic, that apply stress forces to all chips around center slot
        /// </summary>
        /// <param name="centerSlot"></param>
        private float DoExplosionStress(Slot centerSlot)
        {
            Slot targetSlot;
            Chip targetChip;

            Vector3 force;
            Vector3 direction;

            float distance;
            float expDuration = 0f;
            float maxDuration = 0f;
            for (int i = 0; i < _explosionMap.GetLength(0); i++)
            {
                // Each map row is an (x, y) offset from the centre slot; offsets outside the field
                // give null and are skipped.
                targetSlot = FieldAssistant.main.GetSlot(centerSlot.x + _explosionMap[i, 0], centerSlot.y + _explosionMap[i, 1]);
                if (targetSlot != null)
                {
                    targetChip = targetSlot.GetChip();
                    if (targetChip != null)
                    {
                        direction = targetSlot.transform.position - centerSlot.transform.position;
                        force = direction.normalized;
                        distance = direction.magnitude;

                        // Force falls off with world distance, and 0.05 keeps the divisor above
                        // zero at the centre; for _force 1 and distance 1, totalForce is about
                        // 0.95, and impulses of 0.05 or less are skipped.
                        float totalForce = _force / (distance + 0.05f);
                        if (totalForce > 0.05f)
                        {
                            expDuration = targetChip.PlayImpulse(force, totalForce, _duration);
                            // Tracks the longest impulse so that Do can wait for all chips to
                            // finish.
                            maxDuration = expDuration > maxDuration ? expDuration : maxDuration;
                        }
                        else
                        {
                            expDuration = 0;
                        }
                    }

                    // ProcessExplode runs after expDuration seconds, or at once when expDuration
                    // is 0.
                    InvokeHelper.Invoke<ExplosionInfo>(targetSlot.ProcessExplode, new ExplosionInfo(_explosionType), expDuration);
                }
            }
            return maxDuration;
        }

        /// <summary>
        /// This explosion impulse can apply physical impulse to some chips around
        /// </summary>
        /// <param name="explosionSlot"></param>
        private void DoExplosionImpulse(Slot explosionSlot)
        {
            Slot targetSlot;
            Chip targetChip;

            Vector3 direction;
            Vector3 force;

            float expDuration;

            for (int i = 0; i < _impulseMap.GetLength(0); i++)
            {
                targetSlot = FieldAssistant.main.GetSlot(explosionSlot.x + _impulseMap[i, 0], explosionSlot.y + _impulseMap[i, 1]);
                if (targetSlot != null)
                {
                    targetChip = targetSlot.GetChip();
                    if (targetChip)
                    {
                        direction = targetSlot.transform.position - explosionSlot.transform.position;
                        force = direction.normalized;
                        // Here the second PlayImpulse argument is distance over _force, halved;
                        // distance 2 and _force 4 give 0.25, whereas the stress pass passes
                        // totalForce.
                        expDuration = direction.magnitude / _force * 0.5f;
                        targetChip.PlayImpulse(force, expDuration, _duration);
                    }
                }
            }
        }
    }
}
