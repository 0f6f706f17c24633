/*
 * Keeps acorn chips coming while the cached AcornChip list holds fewer than the level's maximum.
 * Update notices the shortfall, puts chip id 6 into the chip set at the configured chance and
 * subscribes ChipGenerationHandler to every slot generator and any special slot generation
 * ability. The handler may ice each generated chip of id 6, and once the count reaches the maximum
 * it removes id 6 from the chip set and unsubscribes everywhere. The _waitForGeneration flag marks
 * an open cycle so Update does not subscribe again until the handler closes it.
 */
using System.Collections.Generic;

namespace Match3Engine {
    public class NutsMiniLogic : LevelMiniLogic {
        private bool
            _ice;

        private int
            _bornChance,
            _maxOnField;

        private bool
            _waitForGeneration;

        private List<UnityEngine.MonoBehaviour>
            _nuts;

        private List<UnityEngine.MonoBehaviour>
            specialSlotGenerator;


        public override void Initialize(Match3Level.FieldData fd)
        {
            base.Initialize(fd);
            _complete = true;
            _ice = fd.nuts.ice;
            _bornChance = fd.nuts.chance;
            _maxOnField = fd.nuts.max;
            _nuts = FieldAssistant.main.ForceCachedItemsList(typeof(AcornChip));

            specialSlotGenerator = FieldAssistant.main
                .GetCachedItems(typeof(Abilities.SpecialSlotGenerationAbility));
        }
        public override void ResetAll()
        {
            base.ResetAll();
            // With _maxOnField at zero, the Update check _nuts.Count < 0 is false, so no new
            // generation cycle starts after a reset.
            _bornChance = 0;
            _maxOnField = 0;
        }

        private void ChipGenerationHandler(Chip generatedChip, SlotGenerator  sg)
        {
            // Only chips of id 6 that are produced while a cycle is open are handled; all other
            // chips pass through untouched.
            if (_waitForGeneration && generatedChip.id == 6)
            {
                if (_ice)
                {
                    var iceChestnutAbility
                        = ContentAssistant.main.GetItem<Abilities.IceChestnutAbility>("IceChestnut");
                    // Ice is applied before the cap check, so the chip that fills the last place
                    // is iced too.
                    generatedChip.bonus = Chip.BonusType.Bonus;
                    generatedChip.AddAbility(iceChestnutAbility, true);
                }
                // With a maximum of 3, the handler keeps listening while the list holds 2 and
                // closes the cycle once it holds 3 or more.
                if (_nuts.Count >= _maxOnField)
                {
                    ChipSet.RemoveChip(6);
                    foreach (SlotGenerator item in FieldAssistant.main.allSlotGenerators)
                    {
                        item.OnChipGenerated -= ChipGenerationHandler;
                    }
                    if (specialSlotGenerator != null)
                    {
                        foreach (Abilities.SpecialSlotGenerationAbility item in specialSlotGenerator)
                        {
                            item.OnChipGenerated -= ChipGenerationHandler;
                        }
                    }
                    _waitForGeneration = false;
                }    
            }
        }
        void Update()
        {
            // Runs every frame; without the flag check the handler would be added to each
            // generator once more on every frame of a shortfall.
            if(_nuts.Count < _maxOnField && !_waitForGeneration)
            {
                _waitForGeneration = true;
                // Adding id 6 only when it is absent keeps a second entry out of the chip set.
                if (!ChipSet.HasChip(6))
                {
                    ChipSet.AddExtraChip(6, _bornChance);
                }
                foreach (SlotGenerator item in FieldAssistant.main.allSlotGenerators)
                {
                    item.OnChipGenerated += ChipGenerationHandler;
                }
                if (specialSlotGenerator != null)
                {
                    foreach (Abilities.SpecialSlotGenerationAbility item in specialSlotGenerator)
                    {
                        item.OnChipGenerated += ChipGenerationHandler;
                    }
                }
            }
        }
        /// <summary>
        /// Detaches the handler from every generator whether or not a cycle is open.
        /// </summary>
        private void OnDestroy()
        {
            foreach (SlotGenerator item in FieldAssistant.main.allSlotGenerators)
            {
                item.OnChipGenerated -= ChipGenerationHandler;
            }
            if (specialSlotGenerator != null)
            {
                foreach (Abilities.SpecialSlotGenerationAbility item in specialSlotGenerator)
                {
                    item.OnChipGenerated -= ChipGenerationHandler;
                }
            }
        }
    }
}
