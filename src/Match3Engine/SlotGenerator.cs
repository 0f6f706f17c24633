/*
 * Spawns a chip into its own slot when the slot is empty and gravity is allowed, at most once per
 * `delay` seconds. Each `Update` passes a chain of guards, then lets a `GenerateManual` handler
 * claim the spawn. Otherwise it takes the next preset chip type id or asks `FieldAssistant` for a
 * random chip, then raises `OnChipGenerated`. The preset list is emptied on shuffle or bought
 * boosters through static session events subscribed in `Awake` and removed in `OnDestroy`.
 */
using System;
using System.Collections.Generic;
using Match3Engine.Creator;
using UnityEngine;

namespace Match3Engine
{
    public class SlotGenerator : MonoBehaviour
    {
        public delegate bool ChipManualCreation(SlotGenerator sg);
        public delegate void ChipCreatedEvent(Chip generatedChip, SlotGenerator sg);
        public Slot slot;
        public SlotForChip slotForChip;
        public ChipManualCreation GenerateManual;
        public ChipCreatedEvent OnChipGenerated;
        public bool auto;
        public List<int> presetChips;
        public bool loopPresetChips;
        private int presetChipIndex;
        private Chip generatedChip;
        private Slot targetSlot;
        /// <summary>
        /// Starting far in the past lets the first spawn pass the delay check immediately.
        /// </summary>
        private float lastTime = -10f;
        private float delay = 0.15f;

        private void Awake()
        {
            this.slot = base.GetComponent<Slot>();
            this.slotForChip = base.GetComponent<SlotForChip>();
            FieldAssistant.main.allSlotGenerators.Add(this);
            SessionAssistant.OnShuffle += ClearPresetChips;
            SessionAssistant.OnSetBoughtBoosters += ClearPresetChips;
        }

        private void OnDestroy()
        {
            FieldAssistant.main.allSlotGenerators.Remove(this);
            SessionAssistant.OnShuffle -= ClearPresetChips;
            SessionAssistant.OnSetBoughtBoosters -= ClearPresetChips;
        }

        private void Update()
        {
            if (!SessionAssistant.main.CanIGravity())
            {
                return;
            }

            // A non-auto generator is only kept on the top row; anywhere else it destroys this
            // component, not the slot.
            if (!this.auto && this.slot.y != FieldAssistant.height - 1)
            {
                UnityEngine.Object.Destroy(this);
                return;
            }

            if (this.slotForChip.GetChip())
            {
                return;
            }

            if (this.slot.LockGravity)
            {
                return;
            }

            if (this.slot.GetBlock())
            {
                return;
            }

            if (this.slot.waitChip)
            {
                return;
            }

            // With `delay` 0.15, a generator that fired at t=2.00 can fire again at t>=2.15.
            if (this.lastTime + this.delay > Time.time)
            {
                return;
            }

            this.lastTime = Time.time;
            // `lastTime` is already updated, so a spawn handled manually still counts toward the
            // delay.
            if (this.GenerateManual != null && this.GenerateManual(this))
            {
                return;
            }
            
            // In looping mode the index wraps to 0 after the last preset. Without looping, an
            // exhausted list falls through to random chips.
            if (loopPresetChips && presetChipIndex >= presetChips.Count)
            {
                presetChipIndex = 0;
            }
            
            if (presetChips != null && presetChips.Count > 0 && presetChipIndex < presetChips.Count)
            {
                int chipTypeId = presetChips[presetChipIndex];
                // Preset chips appear 0.2 units above the generator and are placed through
                // `slot.SetChip`.
                generatedChip = ChipCreator.GetChip((Constants.ChipType)chipTypeId, base.transform.position + new Vector3(0, 0.2f, 0));
                slot.SetChip(generatedChip);
                presetChipIndex++;
            }
            else
            {
                generatedChip = FieldAssistant.main.GetNewRandomChip(this.slot.x, this.slot.y, base.transform.position + new Vector3(0, 0.2f, 0), null);   
            }

            if (this.OnChipGenerated != null)
            {
                this.OnChipGenerated(this.generatedChip, this);
            }
        }

        private void ClearPresetChips()
        {
            presetChips.Clear();
        }
    }
}
