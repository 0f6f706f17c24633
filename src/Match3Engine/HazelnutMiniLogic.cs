/*
 * Feeds hazelnut chips into the field's chip generation until a configured total has appeared. A
 * generation phase starts when none is running and both the total and the on-field maximum leave
 * room. It adds the hazelnut id to ChipSet with the configured chance and attaches a handler to
 * every slot generator and special generation ability. The handler counts each hazelnut generated
 * and ends the phase by removing the id and detaching itself. The start check runs every frame and
 * after each spent move, while IsComplete depends on the collect task for the same id.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Match3Engine;
using System;

namespace Match3Engine
{
    public class HazelnutMiniLogic : LevelMiniLogic
    {
        private float timeBeforeSpawn;
        private int _total;
        private int _bornChance;
        private int _maxOnField;
        private int _bornCount;
        private bool _waitForGeneration;
        private CollectLevelLogic _collectLogic;
        private List<MonoBehaviour> _cachedHazelnuts;
        private List<MonoBehaviour> specialSlotGenerator;
        private int _hazelnutId;
        
        public override void Initialize(Match3Level.FieldData fd)
        {
            base.Initialize(fd);
            // Without hazelnut settings nothing is subscribed, and with the total left at zero no
            // generation phase can start.
            if (fd.hazelnutSettings == null)
                return;
            _bornChance = fd.hazelnutSettings.chance;
            _maxOnField = fd.hazelnutSettings.maxAmount;
            _total = fd.hazelnutSettings.total;
            // The same id is the target IsComplete looks for among the collect tasks.
            _hazelnutId = 1030;
            _cachedHazelnuts = FieldAssistant.main.ForceCachedItemsList(typeof(Hazelnut));
            // Hazelnuts already on the field count toward the total from the start.
            _bornCount = _cachedHazelnuts.Count;
            SessionAssistant.OnMovesCountWasChanged += OnMovesChanged;
            _collectLogic = SessionAssistant.logic as CollectLevelLogic;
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

        private void OnMovesChanged(int prevMoves, int newMoves)
        {
            if (prevMoves > newMoves)
            {
                StartCoroutine(MainRoutine());
            }
        }

        private IEnumerator MainRoutine()
        {
            yield return Utils.WaitFor(SessionAssistant.main.CanIGravity, timeBeforeSpawn);
            GenerateNewHazelnut();
        }

        private void GenerateNewHazelnut()
        {
            // The flag keeps handlers from being attached a second time while a phase is open.
            if (!_waitForGeneration)
            {
                if (_bornCount < _total && _cachedHazelnuts.Count < _maxOnField)
                {
                    _waitForGeneration = true;
                    // The id is added only when ChipSet lacks it, so the chance is set once per
                    // phase.
                    if (!ChipSet.HasChip(_hazelnutId))
                        ChipSet.AddExtraChip(_hazelnutId, _bornChance);
                    foreach (var sg in FieldAssistant.main.allSlotGenerators)
                    {
                        sg.OnChipGenerated += ChipGenerationHandler;
                    }
                    if (specialSlotGenerator != null)
                    {
                        foreach (Match3Engine.Abilities.SpecialSlotGenerationAbility ssg in specialSlotGenerator)
                        {
                            ssg.OnChipGenerated += ChipGenerationHandler;
                        }
                    }
                }
            }

            // Marks the logic complete as soon as the born count reaches the total, e.g. total 3
            // and born count 3.
            if (!_complete && _total <= _bornCount)
            {
                _complete = true;
            }
        }

        private void Update()
        {
            // Polling every frame lets a new phase start as soon as a phase closes and there is
            // room on the field.
            GenerateNewHazelnut();
        }

        void ChipGenerationHandler(Chip generatedChip, SlotGenerator sg)
        {
            if (_waitForGeneration)
            {
                // Chips with another id are ignored, but a null chip passes this check and is
                // counted like a hazelnut.
                if (generatedChip != null && generatedChip.id != _hazelnutId)
                    return;
                _bornCount++;
                // Example: with total 3 and the born count moving from 2 to 3, the phase closes
                // even if the field is below its maximum.
                if (_maxOnField <= _cachedHazelnuts.Count || _total <= _bornCount)
                {
                    ChipSet.RemoveChip(_hazelnutId);
                    foreach (var ssg in FieldAssistant.main.allSlotGenerators)
                    {
                        ssg.OnChipGenerated -= ChipGenerationHandler;
                    }
                    if (specialSlotGenerator != null)
                    {
                        foreach (Match3Engine.Abilities.SpecialSlotGenerationAbility ssg in specialSlotGenerator)
                        {
                            ssg.OnChipGenerated -= ChipGenerationHandler;
                        }
                    }
                    _waitForGeneration = false;
                }
            }
        }

        private void OnDestroy()
        {
            // Detaches from every source a phase may have used, whether or not a phase is open.
            SessionAssistant.OnMovesCountWasChanged -= OnMovesChanged;
            foreach (var sg in FieldAssistant.main.allSlotGenerators)
            {
                sg.OnChipGenerated -= ChipGenerationHandler;
            }
            if (specialSlotGenerator != null)
            {
                foreach (Match3Engine.Abilities.SpecialSlotGenerationAbility ssg in specialSlotGenerator)
                {
                    ssg.OnChipGenerated -= ChipGenerationHandler;
                }
            }
        }

        public override bool IsComplete
        {
            get
            {
                // Complete when the level has no collect task for this id, or when its collected
                // amount has reached the needed amount.
                CollectingTask task = _collectLogic.TaskList.Find(x => x.TargetId == 1030);
                if (task == null)
                    return true;
                int needAmount = task.Need - task.Collected;
                if (needAmount <= 0)
                    return true;
                else
                    return false;
            }
        }

    }
}
