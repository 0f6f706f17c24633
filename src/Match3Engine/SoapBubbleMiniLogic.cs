/*
 * Spawns soap bubbles by attaching a SoapBubbleAbility to newly generated chips. Initialize reads
 * the limits from the level settings and listens for move changes. Each spent move, and also every
 * Update, checks the limits; if another bubble may appear, the handler is subscribed to every slot
 * generator. The handler rolls a chance for the chip's id, attaches the ability, and unsubscribes
 * everywhere once the field cap or the level total is reached. IsComplete follows the collect task
 * for target 1031.
 */
using System.Collections;
using System.Collections.Generic;
using Match3Engine.Abilities;
using UnityEngine;

namespace Match3Engine
{
    public class SoapBubbleMiniLogic : LevelMiniLogic
    {
        private float timeBeforeSpawn;
        /// <summary>
        /// _total is the number of bubbles allowed over the whole level. _bornCount counts the
        /// bubbles spawned, starting with those already on the field.
        /// </summary>
        private int _total = 0;
        private int _maxOnField = 0;
        private int _bornCount = 0;
        /// <summary>
        /// True while the handler is subscribed. It keeps GenerateNewSoapBubble from subscribing a
        /// second time.
        /// </summary>
        private bool _waitForGeneration = false;
        private CollectLevelLogic _collectLogic;
        /// <summary>
        /// Refreshed from the field's cache on each spawn check. Its Count is taken as the number
        /// of bubbles on the field.
        /// </summary>
        private List<MonoBehaviour> _cachedSoapBubbles;
        /// <summary>
        /// Cached SpecialSlotGenerationAbility items, which raise OnChipGenerated like ordinary
        /// generators and are subscribed alongside them.
        /// </summary>
        private List<MonoBehaviour> specialSlotGenerator;
        private Match3Level.FieldData _fieldData;
        private int _soapBubbleId;

        public override bool IsComplete
        {
            get
            {
                // With no collect logic or no task for id 1031, the logic reports complete.
                CollectingTask collectingTask = _collectLogic == null ? null : _collectLogic.TaskList.Find(x => x.TargetId == 1031);
                if (collectingTask == null)
                    return true;

                // For example, need 10 and collected 7 leave 3, so it is not complete. Collected
                // 10 or more completes it.
                int remainingAmount = collectingTask.Need - collectingTask.Collected;
                if (remainingAmount <= 0)
                    return true;

                return false;
            }
        }

        public override void Initialize(Match3Level.FieldData fd)
        {
            base.Initialize(fd);
            _fieldData = fd;

            // Without settings, nothing is cached or subscribed and no bubble ever spawns.
            if (fd.soapBubbleSettings == null)
                return;

            _maxOnField = fd.soapBubbleSettings.maxAmount;
            _total = fd.soapBubbleSettings.total;
            _soapBubbleId = 1031;
            
            _cachedSoapBubbles = FieldAssistant.main.GetCachedItems(typeof(SoapBubbleAbility));
            // Bubbles already on the field count as spawned. For example, total 5 with 2 present
            // leaves 3 to spawn.
            _bornCount = GetCachedSoapBubblesCount();
            
            SessionAssistant.OnMovesCountWasChanged += OnMovesChanged;
            
            // The cast yields null for other logic types, and IsComplete then returns true.
            _collectLogic = SessionAssistant.logic as CollectLevelLogic;
            specialSlotGenerator = FieldAssistant.main.GetCachedItems(typeof(SpecialSlotGenerationAbility));
        }

        /// <summary>
        /// Clears the limits and the spawn count, which stops further subscribing. This override
        /// removes no event subscription.
        /// </summary>
        public override void ResetAll()
        {
            base.ResetAll();
            _maxOnField = 0;
            _total = 0;
            _bornCount = 0;
        }

        private void OnMovesChanged(int prevMoves, int newMoves)
        {
            // Only a drop in the move count, that is a spent move, starts a spawn attempt.
            if (prevMoves > newMoves)
            {
                StartCoroutine(MainRoutine());
            }
        }

        private IEnumerator MainRoutine()
        {
            // Waits on CanIGravity through Utils.WaitFor before trying to spawn.
            yield return Utils.WaitFor(SessionAssistant.main.CanIGravity, timeBeforeSpawn);

            GenerateNewSoapBubble();
        }

        private void GenerateNewSoapBubble()
        {
            // Refreshed each call, so the field cap reflects bubbles that have gone since the last
            // check.
            _cachedSoapBubbles = FieldAssistant.main.GetCachedItems(typeof(SoapBubbleAbility));
            // Subscribes only when no spawn is already pending, the level total is not used up,
            // and the field is below its cap. For example, cap 3 with 3 present waits until one
            // goes.
            if (_waitForGeneration == false && _bornCount < _total && GetCachedSoapBubblesCount() < _maxOnField)
            {
                _waitForGeneration = true;

                foreach (var slotGenerator in FieldAssistant.main.allSlotGenerators)
                {
                    slotGenerator.OnChipGenerated += ChipGenerationHandler;
                }

                if (specialSlotGenerator != null)
                {
                    foreach (var slotGenerator in specialSlotGenerator)
                    {
                        (slotGenerator as SpecialSlotGenerationAbility).OnChipGenerated += ChipGenerationHandler;
                    }
                }
            }
            // Marks the logic complete once the total has been spawned. With no settings, _total
            // and _bornCount are both 0, so this holds on the first call.
            if (_complete == false && _total <= _bornCount)
            {
                _complete = true;
            }
        }

        private void Update()
        {
            // Runs every frame, so a place freed under the cap is noticed without waiting for the
            // next move.
            GenerateNewSoapBubble();
        }

        private bool CheckId(Chip generatedChip)
        {
            // Each entry matching the chip's id rolls a number from 0 to 99. A chance of 30 passes
            // on rolls 0 to 30, which is 31 in 100. The first passing entry wins, and no match
            // returns false.
            foreach (Match3Level.ChanceStruct chance in _fieldData.soapBubbleSettings.chanceArray)
            {
                if (chance.id == generatedChip.id)
                {
                    int random = Random.Range(0, 100);
                    if (random <= chance.chance)
                        return true;
                }
            }

            return false;
        }

        //Вызывается, когда плитка сгенерирована SlotGenerator
        private void ChipGenerationHandler(Chip generatedChip, SlotGenerator sg)
        {
            // Generators fire for every chip, so chips are ignored unless a spawn is pending.
            if (!_waitForGeneration)
            {
                return;
            }

            // A null chip is ignored, like a chip that fails the id check.
            if(generatedChip == null || !CheckId(generatedChip))
                return;
            
            // A new ability from the content store is initialized and attached to the chip.
            SoapBubbleAbility sba = ContentAssistant.main.GetItem<SoapBubbleAbility>("SoapBubbleAbility");

            // Counted before the limit check below, so the total check includes this bubble.
            _bornCount++;

            sba.Initialize();
            generatedChip.AddAbility<SoapBubbleAbility>(sba, true);

            //Проверяем достигнут ли лимит на поле
            if (_maxOnField <= GetCachedSoapBubblesCount() || _total <= _bornCount)
            {
                foreach (var slotGenerator in FieldAssistant.main.allSlotGenerators)
                {
                    slotGenerator.OnChipGenerated -= ChipGenerationHandler;
                }

                if (specialSlotGenerator != null)
                {
                    foreach (var slotGenerator in specialSlotGenerator)
                    {
                        (slotGenerator as SpecialSlotGenerationAbility).OnChipGenerated -= ChipGenerationHandler;
                    }
                }
                

                // Clearing the flag lets GenerateNewSoapBubble subscribe again once a place frees
                // up.
                _waitForGeneration = false;
            }
        }

        private int GetCachedSoapBubblesCount()
        {
            // A null cache, as before Initialize or with no settings, counts as no bubbles.
            return _cachedSoapBubbles == null ? 0 : _cachedSoapBubbles.Count;
        }

        private void OnDestroy()
        {
            // Removes the move listener and the chip handler from every generator. Removing a
            // delegate that was never added leaves the event unchanged.
            SessionAssistant.OnMovesCountWasChanged -= OnMovesChanged;
            
            foreach (var slotGenerator in FieldAssistant.main.allSlotGenerators)
            {
                slotGenerator.OnChipGenerated -= ChipGenerationHandler;
            }

            if (specialSlotGenerator != null)
            {
                foreach (var slotGenerator in specialSlotGenerator)
                {
                    (slotGenerator as SpecialSlotGenerationAbility).OnChipGenerated -= ChipGenerationHandler;
                }
            }
        }
    }
}
