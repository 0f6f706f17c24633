/*
 * Drives the timed spawning of one special chip kind, chosen by the level's jam settings.
 * Initialize reads the limits and picks a cached item list by jam id. Whenever fewer have been
 * born than the total and the list holds fewer than the on-field cap, Update adds the chip to
 * ChipSet with its chance and hooks every slot generator and special-slot ability. The handler
 * counts each matching chip and, once a limit is hit, removes the chip and unhooks all of them.
 * _waitForGeneration makes hooking and unhooking happen once per round.
 */
using System;
using UnityEngine;

namespace Match3Engine {
    public class JuiceMiniLogic : LevelMiniLogic
    {
		public JuiceMiniLogic() { }
        private int _jamId;
		private int _total;
        private int _bornChance;
        private int _maxOnField;
        private int _bornCount;
        
        /// <summary>
        /// True while the handler is subscribed and the chip is in ChipSet; it keeps Update from
        /// subscribing the same handler twice.
        /// </summary>
        private bool _waitForGeneration;
        
	
        public override void Initialize(Match3Level.FieldData fd)
        {
            base.Initialize(fd);
            
            // With no jam data every limit stays at its default, so Update never starts a round.
            if (fd.jam == null)
                return;
            
            _jamId = fd.jam.jamId;
            _bornChance = fd.jam.chance;
            _maxOnField = fd.jam.max;
            _total = fd.jam.total;
            
            
            // Jam id 1003 picks IceMushroom here, but the handler has no case for it and falls to
            // its plain id test.
            if (_jamId == 7)
            {
                _cachedMushrooms = FieldAssistant.main.ForceCachedItemsList(typeof(MushroomChip));
            }
            else if (_jamId == 1003)
            {
                _cachedMushrooms = FieldAssistant.main.ForceCachedItemsList(typeof(IceMushroom));
            }
            else if (_jamId == 1006)
            {
                _cachedMushrooms = FieldAssistant.main.ForceCachedItemsList(typeof(SantaHat));
            }
            else if (_jamId == 1036)
            {
                _cachedMushrooms = FieldAssistant.main.ForceCachedItemsList(typeof(HeartDrop));
            }
            else
            {
                // Any other jam id gets an empty list, so the on-field count stays zero.
                _cachedMushrooms = new System.Collections.Generic.List<MonoBehaviour>();
            }
            
            
            // Items already in the list count as born. For example, with a total of 5 and 2 cached
            // items, only three more can be generated.
            _bornCount = _cachedMushrooms.Count; 
            
            specialSlotGenerator = FieldAssistant.main.GetCachedItems(typeof(Match3Engine.Abilities.SpecialSlotGenerationAbility));
        }

        public override void ResetAll()
        {
            base.ResetAll();
            _bornChance = 0;
            _maxOnField = 0;
            _total = 0;
            _bornCount = 0;
            
        }

        /// <summary>
        /// Counts only chips whose id matches the jam id. For jam id 7 that is chip id 8, and for
        /// the other ids it is the jam id itself.
        /// </summary>
        private void ChipGenerationHandler(Chip generatedChip, SlotGenerator sg)
        {
            if (_waitForGeneration)
            {
                if (_jamId == 7)
                {
                    if (generatedChip.id != 8) return;
                }
                else if (_jamId == 1006)
                {
                    if (generatedChip.id != 1006) return;
                }
                else if (_jamId == 1036)
                {
                    if (generatedChip.id != 1036) return;
                }
                else
                {
                    if(generatedChip.id != _jamId) return;
                }
                
                _bornCount++;
                
                // Ends the round when the on-field count reaches the cap or births reach the
                // total. For example, with a total of 5, the fifth birth ends it.
                if(_maxOnField <= _cachedMushrooms.Count || _total <= _bornCount)
                {
                    ChipSet.RemoveChip(_jamId);
                    
                    // The handler must be removed from each source it was added to in Update, or
                    // it keeps counting after the round ends.
                    foreach (var sg1 in FieldAssistant.main.allSlotGenerators)
                    {
                        sg1.OnChipGenerated -= ChipGenerationHandler;
                    }

                    if (specialSlotGenerator != null)
                    {
                        foreach (Match3Engine.Abilities.SpecialSlotGenerationAbility sg1 in specialSlotGenerator)
                        {
                            sg1.OnChipGenerated -= ChipGenerationHandler;
                        }
                    }
                    _waitForGeneration = false;
                }
            }
        }
        
        void Update()
        {
            if (!_waitForGeneration && _bornCount < _total && _cachedMushrooms.Count < _maxOnField)
            {
                 _waitForGeneration = true;
                
                // The chip is added only if absent, so its chance is not registered twice.
                if (!ChipSet.HasChip(_jamId))
                {
                    ChipSet.AddExtraChip(_jamId, _bornChance);	    
                } 

                foreach (var sg in FieldAssistant.main.allSlotGenerators)
                {
                    sg.OnChipGenerated += ChipGenerationHandler;
                }

                if (specialSlotGenerator != null)
                {
                    foreach (Match3Engine.Abilities.SpecialSlotGenerationAbility sg in specialSlotGenerator)
                    {
                        sg.OnChipGenerated += ChipGenerationHandler;
                    }
                }
            }
            
            // Completion depends only on the birth count.
            if (!_complete && _total <= _bornCount)
                _complete = true;
        }

        /// <summary>
        /// Unhooks from all generators so they hold no handler of a destroyed object.
        /// </summary>
        void OnDestroy()
        {
            foreach (var sg1 in FieldAssistant.main.allSlotGenerators)
            {
                sg1.OnChipGenerated -= ChipGenerationHandler;
            }

            if (specialSlotGenerator != null)
            {
                foreach (Match3Engine.Abilities.SpecialSlotGenerationAbility sg1 in specialSlotGenerator)
                {
                    sg1.OnChipGenerated -= ChipGenerationHandler;
                }
            }
        }


        /// <summary>
        /// Lets other code count a birth that came from outside the handler.
        /// </summary>
        public void AddBornCount()
        {
            _bornCount++;
        }

        public bool CanIGenerate
        {
            get { return _bornCount < _total; }
        }

        private System.Collections.Generic.List<MonoBehaviour> _cachedMushrooms;
        private System.Collections.Generic.List<MonoBehaviour> specialSlotGenerator;
    }
}
