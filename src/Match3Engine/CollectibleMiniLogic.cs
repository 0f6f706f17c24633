/*
 * Tracks one collectible chip kind on the board and offers it to the shared ChipSet as an extra
 * chip while more may still appear. Initialize counts copies already placed and registers for chip
 * events, Update adds the extra while both the spawned total and the board count are under their
 * limits, and the events raised through ChipSet.OnCreate and ChipSet.OnDestroy move the counts,
 * pull the extra back out and mark the logic complete once the total has spawned.
 */
using Match3Engine.Core.EventSystem;
using UnityEngine;

namespace Match3Engine
{
    public class CollectibleMiniLogic : LevelMiniLogic, IChipEventHandler
    {
        #region SERIALIZED_PARAMS

        [SerializeField] private int id;

        [SerializeField] private int chance;

        [SerializeField] private int totalCount;

        [SerializeField] private int maxOnField;

        /// <summary>
        /// Copies spawned so far, including those already on the board at Initialize; destruction
        /// never lowers it.
        /// </summary>
        [SerializeField] private int _bornedCount;

        /// <summary>
        /// Copies currently on the board; raised on creation and lowered on destruction.
        /// </summary>
        [SerializeField] private int _onFieldCount;

        #endregion

        /// <summary>
        /// Set while the extra chip is on offer, so Update does not try to add it again every
        /// frame.
        /// </summary>
        private bool _waitForGeneration;


        public void Initialize(Match3Level.CollectibleItem item, Match3Level.FieldData fd)
        {
            base.Initialize(fd);

            id = item.id;
            chance = item.chance;
            totalCount = item.total;
            maxOnField = item.maxOnField;

            // Scans every cell of the field for the tracked id, so copies placed by the level
            // count toward both totals.
            for (int x = 0; x < fd.width; x++)
            {
                for (int y = 0; y < fd.height; y++)
                {
                    var cell = FieldAssistant.main.GetCell(x, y);

                    if (cell.fruit == id)
                    {
                        _bornedCount++;
                    }
                }
            }

            // A non-collectible item starts out already complete.
            _complete = !item.collectible;

            _onFieldCount = _bornedCount;

            EventManager.AddHandler(this);
        }

        private void OnDestroy()
        {
            EventManager.RemoveHandler(this);
        }

        public override void ResetAll()
        {
            base.ResetAll();
            _bornedCount = 0;
            _onFieldCount = 0;
            _waitForGeneration = false;
        }

        /// <summary>
        /// Example: with totalCount 5, maxOnField 2 and one copy on the board, the first Update
        /// offers the extra; once another spawns the board holds 2 and the extra is removed, and it
        /// is offered again after a copy is destroyed and the board count drops back to 1.
        /// </summary>
        private void Update()
        {
            if (!_waitForGeneration)
            {
                if (_bornedCount < totalCount)
                {
                    if (_onFieldCount < maxOnField)
                    {
                        _waitForGeneration = true;
                        // If the pool already holds this id it is not re-added, but the flag stays
                        // set, so OnCreated can still remove it.
                        if (!ChipSet.HasChip(id))
                        {
                            ChipSet.AddExtraChip(id, chance);
                        }
                    }
                }
            }
        }

        public void OnCreated(Chip chip)
        {
            if (chip.id == id)
            {
                _bornedCount += 1;
                _onFieldCount += 1;

                if (_waitForGeneration)
                {
                    // The extra is pulled once the board or the spawned total reaches its limit. The field
                    // limit is compared with the count on the board, not with the total spawned.
                    if (maxOnField <= _onFieldCount || totalCount <= _bornedCount)
                    {
                        ChipSet.RemoveChip(id);
                        _waitForGeneration = false;
                    }
                }

                if (!_complete)
                {
                    if (totalCount <= _bornedCount)
                    {
                        _complete = true;
                    }
                }
            }
        }

        public void OnDestroyed(Chip chip)
        {
            if (chip.id == id)
            {
                // Only the board count drops, which lets Update offer the extra again on a later
                // frame.
                _onFieldCount -= 1;

                if (!_complete)
                {
                    if (totalCount <= _bornedCount)
                    {
                        _complete = true;
                    }
                }
            }
        }
    }
}
