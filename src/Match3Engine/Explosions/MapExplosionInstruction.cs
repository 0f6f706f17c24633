/*
 * Runs a radius-based blast around a slot in three steps. First a crush effect and sound are
 * picked by the radius. Then every offset in the explosion map is exploded after a delay that
 * grows with its ring, and the chips there are punched away from the centre. Finally the chips in
 * the impulse map get a smaller push. Both maps are arrays of rows, each holding an x offset and a
 * y offset from the centre slot. Offsets that fall off the field are skipped. The coroutine's
 * single wait lasts as long as the latest scheduled ring.
 */
using System.Collections;
using Match3Engine.ObjectPool;
using UnityEngine;
using static Match3Engine.Core.Ability.Interact;

namespace Match3Engine.Explosions
{
    /// <summary>
    /// A bomb-like blast set off at a slot by something that is not a bomb (rockets, the
    /// lawnmower): it shows the crush effect of a bomb of the given radius, punches the chips of
    /// the explosion map outward and explodes those slots ring by ring, then nudges the chips of
    /// the impulse map. Do ends when the last ring has exploded.
    /// </summary>
    public class MapExplosionInstruction : IExplosionInstruction
    {
        /// <summary>
        /// Seconds added per ring beyond the first.
        /// </summary>
        private const float RingDelay = 0.05f;

        private readonly int[,] _explosionMap;
        private readonly int[,] _impulseMap;
        private readonly int _radius;
        private readonly ExplosionInfo _info;

        public MapExplosionInstruction(int[,] explosionMap, int[,] impulseMap, int radius, ExplosionInfo info)
        {
            _explosionMap = explosionMap;
            _impulseMap = impulseMap;
            _radius = radius;
            _info = info;
        }

        public IEnumerator Do(Slot center)
        {
            if (center == null)
            {
                yield break;
            }

            DoCrushEffect(center);
            float maxDelay = DoExplosion(center);
            DoImpulse(center);

            // Waiting for the largest delay makes Do end as the last ring is triggered. The map
            // explosions themselves are already scheduled.
            yield return new WaitForSeconds(maxDelay);
        }

        private void DoCrushEffect(Slot center)
        {
            // A radius outside the effect table gives no effect and no sound, but the explosion
            // and impulse still run.
            if (_radius < 0 || _radius >= Constants.BombCrushEffects.Length)
            {
                return;
            }

            // Sounds stop growing past radius 3, so radius 5 plays the same sound as radius 3.
            AudioAssistant.Shot(Constants.BombCrushSounds[Mathf.Min(3, _radius)]);
            SessionAssistant.main.Pool.Pop(Constants.BombCrushEffects[_radius],
                new AutoPushParticleEffect.Memento { position = center.transform.position, rotation = Quaternion.identity });
        }

        /// <summary>
        /// Returns the delay of the farthest ring.
        /// </summary>
        private float DoExplosion(Slot center)
        {
            float maxDelay = 0f;
            if (_explosionMap == null)
            {
                return maxDelay;
            }

            for (int i = 0; i < _explosionMap.GetLength(0); i++)
            {
                int offsetX = _explosionMap[i, 0];
                int offsetY = _explosionMap[i, 1];
                Slot target = FieldAssistant.main.GetSlot(center.x + offsetX, center.y + offsetY);
                if (target == null)
                {
                    continue;
                }

                // Distance is the ring number: the larger of the two offsets, so (2, -1) is ring
                // 2.
                int distance = Mathf.Max(Mathf.Abs(offsetX), Mathf.Abs(offsetY));
                // Rings 0 and 1 explode at once. Ring 2 waits 0.05 s and ring 3 waits 0.1 s.
                float delay = RingDelay * Mathf.Max(0, distance - 1);
                maxDelay = Mathf.Max(maxDelay, delay);

                Chip chip = target.GetChip();
                // The centre chip and chips in slots that have abilities are not punched. Chips
                // about to collapse into a power-up, or with explosion stress switched off, are
                // not punched either.
                if (distance > 0 && chip != null && target.EmptyAbilityList && !chip.collapseToPowerup && chip.explosionStressEnable)
                {
                    Vector3 direction = (target.transform.position - center.transform.position).normalized;
                    // The punch weakens by 0.75 per ring: 4.5 at ring 1, 3.75 at ring 2 and 3.0 at
                    // ring 3. It is timed to land with that ring's explosion.
                    chip.Punch(direction * (4.5f - 0.75f * (distance - 1)), delay);
                }

                // Every slot that exists is exploded, whether or not its chip was punched, at the
                // same delay as the punch.
                InvokeHelper.Invoke<ExplosionInfo>(target.ProcessExplode, _info, delay);
            }

            return maxDelay;
        }

        private void DoImpulse(Slot center)
        {
            if (_impulseMap == null)
            {
                return;
            }

            for (int i = 0; i < _impulseMap.GetLength(0); i++)
            {
                Slot target = FieldAssistant.main.GetSlot(center.x + _impulseMap[i, 0], center.y + _impulseMap[i, 1]);
                if (target == null || !target.EmptyAbilityList)
                {
                    continue;
                }

                Chip chip = target.GetChip();
                if (chip != null && chip.explosionStressEnable)
                {
                    Vector3 direction = target.transform.position - center.transform.position;
                    // Strength is the inverse of the world distance, so a chip 1 unit away gets
                    // about 0.95 and one 2 units away about 0.49. The 0.05 keeps a chip at the
                    // centre's position from dividing by zero.
                    chip.PlayImpulse(direction.normalized, 1f / (direction.magnitude + 0.05f), 0.3f);
                }
            }
        }
    }
}
