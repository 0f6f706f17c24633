/*
 * Runs a bomb's explosion from tables of offsets. Each field cell in the explosion map may have
 * its chip punched away from the bomb, is scheduled to explode and flashes its selection. Cells in
 * the optional impulse map only get a punch. Do then collects the bomb through the level with an
 * energy effect, adds its energy unless the bomb ignores energy, and waits for the longest delay.
 */
using System.Collections;
using UnityEngine;
using static Match3Engine.Core.Ability.Interact;

namespace Match3Engine.Explosions
{
    public class MapExplosion : IExplosion
    {
        private readonly int[,] _explosionMap;
        private readonly int[,] _impulseMap;

        private Core.Ability.Interact.Explosion _explosionType;

        public MapExplosion(int[,] explosionMap, int[,] impulseMap, Core.Ability.Interact.Explosion explosionType)
        {
            _explosionMap = explosionMap;
            _impulseMap = impulseMap;
            _explosionType = explosionType;
        }

        public virtual IEnumerator Do(Bomb context)
        {
            float explosionMaxDelay = DoExplosionPunch(context);
            DoPunch(context);

            LevelLogic level = SessionAssistant.logic;
            var collectData = new CollectItemData { id = context.id, item = context.transform, bornPos = context.transform.position, prefabName = "EnergyCollectEffect" };
            level.Collect(collectData);
            // The collect call runs either way; energy is added only when the bomb does not ignore
            // it.
            if (context.isIgnoreEnergy == false)
            {
                SessionAssistant.logic.CollectEnergy(context.Energy, context);
            }
            yield return new WaitForSeconds(explosionMaxDelay);
        }

        private float DoExplosionPunch(Bomb context)
        {
            int x = context.parentSlot.slot.x;
            int y = context.parentSlot.slot.y;

            Slot targetSlot;
            Chip targetChip;
            Vector3 direction;

            float duration;

            float maxDuration = 0f;

            for (int i = 0; i < _explosionMap.GetLength(0); i++)
            {
                int offsetX = _explosionMap[i, 0];
                int offsetY = _explosionMap[i, 1];
                targetSlot = FieldAssistant.main.GetSlot(x + offsetX, y + offsetY);
                if (targetSlot != null)
                {
                    direction = (targetSlot.transform.position - context.parentSlot.slot.transform.position).normalized;

                    int distance = this.GetDistance(offsetX, offsetY);
                    // Strength and delay scale with distance: distance 1 gives strength 4.5 and
                    // duration -0.1, distance 3 gives 3.0 and 0.0, and distance 5 gives 1.5 and
                    // 0.1.
                    float punchStrength = 4.5f + (distance - 1f) * (-0.75f);
                    duration = 0 - 0.1f + (distance - 1f) * 0.05f;

                    // maxDuration starts at 0 and only grows, so negative durations leave it at 0.
                    maxDuration = (maxDuration < duration ? duration : maxDuration);

                    targetChip = targetSlot.GetChip();
                    // Chips in slots with abilities, chips collapsing into a power-up and chips
                    // with explosion stress disabled are not punched, but the slot still explodes.
                    if (targetSlot.EmptyAbilityList && targetChip != null && !targetChip.collapseToPowerup && targetChip.explosionStressEnable)
                    {
                        targetChip.Punch(direction * punchStrength, duration);
                    }

                    // The explode delay is the running maximum up to this cell, not this cell's
                    // own duration, so cells later in the map wait at least as long as earlier
                    // ones.
                    InvokeHelper.Invoke<ExplosionInfo>(targetSlot.ProcessExplode, new ExplosionInfo(_explosionType, context.IsExplosionOnce), maxDuration);
                    targetSlot.ShowSelection();
                    targetSlot.HideSelection(1.3f, 0.2f);
                }
            }
            return maxDuration;
        }

        /// <summary>
        /// Applys punch for slots around
        /// </summary>
        private void DoPunch(Bomb context)
        {
            if (_impulseMap == null)
            {
                return;
            }
            int x = context.parentSlot.slot.x;
            int y = context.parentSlot.slot.y;

            int offsetX;
            int offsetY;
            Slot targetSlot;
            Chip targetChip;
            Vector3 direction;

            float duration;

            for (int i = 0; i < _impulseMap.GetLength(0); i++)
            {
                offsetX = _impulseMap[i, 0];
                offsetY = _impulseMap[i, 1];
                targetSlot = FieldAssistant.main.GetSlot(x + offsetX, y + offsetY);
                if (targetSlot != null)
                {
                    if (targetSlot.EmptyAbilityList == false)
                        continue;

                    targetChip = targetSlot.GetChip();
                    if (targetChip != null && targetChip.explosionStressEnable)
                    {
                        // Here the direction is taken from the bomb's own transform rather than
                        // from its slot.
                        direction = (targetSlot.transform.position - context.transform.position).normalized;
                        int distance = this.GetDistance(offsetX, offsetY);
                        float punchStrength = 4.5f + (distance - 1f) * (-0.75f);
                        duration = 0 - 0.1f + (distance - 1f) * 0.05f;
                        targetChip.Punch(direction * punchStrength, duration);
                    }
                }
            }
        }

        private int GetDistance(int offsetX, int offsetY)
        {
            int distanceX = Mathf.Abs(offsetX);
            int distanceY = Mathf.Abs(offsetY);

            // Distance is the larger absolute offset, so the rings are square; for example, (-2,
            // 1) gives 2.
            return distanceX >= distanceY
                ? distanceX
                : distanceY;
        }
    }
}
