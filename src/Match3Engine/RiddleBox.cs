/*
 * A box chip that, after a set number of qualifying hits, spawns new chips of one weighted-random
 * type and flies them from itself into random slots. Initialize reads the spawn interval, the
 * spawn count and the weighted items from cell data. Explosions and near-matches call SpawnItem,
 * which counts down _matchSpawnCounter and starts SpawnItemRoutine when the counter runs out. That
 * routine waits for the session and raises animate and matching. It then collects slot-to-chip
 * pairs in _targetsTable, animates the flights and places the chips. Finally it clears the table
 * and lowers both counters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static Match3Engine.Core.Ability.Interact;
using Match3Engine.Core.EventSystem;
using Match3Engine.Creator;
using Match3Level;
using UnityEngine;
using Match3Engine.ObjectPool;
using Core.InputModule.Handlers;

namespace Match3Engine
{
    public class RiddleBox : Chip
    {
        /// <summary>
        /// Number of qualifying triggers skipped between spawns; _matchSpawnCounter counts them
        /// down and is reset to this value.
        /// </summary>
        private int _matchSpawn;
        private int _matchSpawnCounter;

        private BoxChipSet _chipSet;
        private int _eventCountBorn;

        private int _spawnItemCount;
        /// <summary>
        /// Pending pairs of destination slot and newly created chip for the current spawn; emptied
        /// at the end of each SpawnItemRoutine.
        /// </summary>
        private Dictionary<Slot,Chip> _targetsTable;
        public ParticleSystem processParticles;


        void Awake()
        {
            _chipSet = new BoxChipSet();
            _targetsTable = new Dictionary<Slot, Chip>();
            
            // The particles are stopped at creation and run only while SpawnItemRoutine searches
            // for slots.
            processParticles.Stop();
            
            FieldAssistant.main.CacheItem(this);
        }

        void OnDestroy()
        {
            _chipSet = null;
            _targetsTable = null;
            FieldAssistant.main.RemoveCachedItem(this);
        }

        public void Initialize(CellData memento)
        {
            _eventCountBorn = SessionAssistant.EventCount;
            // A negative spawn-move value is clamped to 0, which means a spawn on every qualifying
            // trigger.
            _matchSpawn = Mathf.Max(0, memento.riddleBoxSpawnMoves);
            _matchSpawnCounter = _matchSpawn;
            _spawnItemCount = memento.riddleBoxSpawnCount;

            // A box needs at least one spawn item: a null or empty item array throws
            // ArgumentException.
            if (memento.riddleBoxItems != null)
            {
                if (0 < memento.riddleBoxItems.Length)
                {
                    var innerItems = from i in memento.riddleBoxItems
                                     select new ChipSetItem((Constants.ChipType)i.itemId, i.weight);

                    _chipSet.Collection.AddRange(innerItems);
                }
                else
                {
                    throw new ArgumentException("[RiddleBox.Initialize(CellData)]::: Not have spawn items!!!");
                }
            }
            else
            {
                throw new ArgumentException("[RiddleBox.Initialize(CellData)]::: Box items must be not null!!!");
            }
        }

        protected override bool DoClick(IHandlerVisitor visitor)
        {
            visitor.OnClick(this);
            return true;
        }


        protected override bool DoExplode(ExplosionInfo info)
        {
            // lastMovesCount allows one once-only spawn per move count. At MovesCount 5 with
            // lastMovesCount 0, the value becomes 6, and 5 < 6 spawns and sets it to 5. A second
            // once-only blast at move 5 then fails both checks and spawns nothing. Explosions that
            // are not once-only spawn on every call.
            if (lastMovesCount < SessionAssistant.MovesCount)
            {
                lastMovesCount = SessionAssistant.MovesCount + 1;
            }

            if (info.isOnce)
            {
                if (SessionAssistant.MovesCount < lastMovesCount)
                {
                    lastMovesCount = SessionAssistant.MovesCount;
                    SpawnItem();
                }

                return true;
            }

            SpawnItem();

            return true;
        }

        protected override bool DoMatch(MatchInfo info)
        {
            // Direct matches never feed the spawn counter; only explosions and near-matches do.
            return true;
        }

        protected override bool DoMatchNear(int nearId)
        {
            SpawnItem();
            return true;
        }

        public void SpawnItem()
        {
            // Triggers while the level is not playing, or is finished, are ignored and do not move
            // the counter.
            if (SessionAssistant.logic.IsPlaying && !SessionAssistant.logic.IsFinished)
            {
                // The post-decrement compares the old value. With _matchSpawn 2 the counter goes
                // 2→1 and 1→0 without spawning, then 0 spawns and resets to 2. So a spawn comes
                // every third trigger.
                if (_matchSpawnCounter-- <= 0)
                {
                    _eventCountBorn = SessionAssistant.EventCount;
                    _matchSpawnCounter = _matchSpawn;

                    StartCoroutine(SpawnItemRoutine());
                }
            }
        }


        private IEnumerator SpawnItemRoutine()
        {
            processParticles.Play();
            // The routine waits until CanIWait returns true before raising the session counters.
            yield return new WaitWhile(() => !SessionAssistant.main.CanIWait());
            SessionAssistant.main.animate++;
            SessionAssistant.main.matching++;
            
            // One chip type is drawn per spawn, and every slot filled in this spawn gets that same
            // type.
            var item = _chipSet.GetRandomWeightedItem();

            // Picks one slot per frame until enough slots are found or no suitable slot
            // remains.
            var skippedSlots = new HashSet<Slot>();
            while (_targetsTable.Count < _spawnItemCount)
            {
                // Candidates exclude slots already taken or skipped in this spawn. They must also
                // accept either a new chip or a replacement.
                var slot = FieldAssistant.main.GetRandomSlot(s => !_targetsTable.ContainsKey(s) && !skippedSlots.Contains(s),
                    s => SessionAssistant.CanSetChip(s) || SessionAssistant.CanReplaceChip(s));

                if (slot != null)
                {
                    var innerChip = slot.GetChip();

                    // Chips that are level collection items and not in ChipSet are left alone;
                    // that slot is skipped for this spawn.
                    if (!innerChip || ChipSet.HasChip(innerChip.id) || !SessionAssistant.logic.CollectionItem(innerChip.id))
                    {
                        // New chips appear at the box's own slot position and fly to their targets
                        // below.
                        var newChip = ChipCreator.GetChip(item.Chip, parentSlot.transform.position);
                        _targetsTable.Add(slot, newChip);
                    }
                    else
                    {
                        skippedSlots.Add(slot);
                    }
                }
                else
                {
                    break;
                }
                
                yield return new WaitForEndOfFrame();
            }

            processParticles.Stop();

            float maxDuration = 0f;

            foreach (var table in _targetsTable)
            {
                table.Value.artRootComponent.SetLayer("Particles");
                // Each chip launches along a half-unit up vector rotated by a random whole-number
                // angle from 0 to 359. The routine waits for the longest returned duration so
                // every chip lands before placement.
                var duration = AnimationAssistant.main.CollectElemFlyTo(table.Value.transform, table.Key.transform.position,
                    Utils.Rotate2DVec(Vector3.up * 0.5f, UnityEngine.Random.Range(0, 360)), 0.00001f, 0.5f, 0.9f, 0.7f, true,
                    8);

                if (duration > maxDuration)
                {
                    maxDuration = duration;
                }
            }
            yield return new WaitForSeconds(maxDuration);

            foreach (var table in _targetsTable)
            {
                var targetSlot = table.Key;
                var targetChip = table.Value;

                // Any chip still in a target slot is destroyed before the new chip is set, and the
                // new chip returns to the Default layer.
                if (targetSlot.GetChip())
                {
                    targetSlot.GetChip().DestroyChip(false);
                }

                targetSlot.SetChip(targetChip);
                table.Value.artRootComponent.SetLayer("Default");
            }
            
            _targetsTable.Clear();
            SessionAssistant.main.matching--;
            SessionAssistant.main.animate--;
        }

        /// <summary>
        /// Pairs a chip type with its weight so BoxChipSet can make a weighted random pick.
        /// </summary>
        private struct ChipSetItem : IWeightObject
        {
            public ChipSetItem(Constants.ChipType chip, float weight)
            {
                Chip = chip;
                Weight = weight;
            }

            public Constants.ChipType Chip { get; private set; }
            public float Weight { get; private set; }
        }

        private class BoxChipSet : WeightedCollection<ChipSetItem>
        {
        }
    }
}
