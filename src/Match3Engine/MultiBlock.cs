/*
 * A rectangular block that covers width × height slots, starting at its anchor slot and running
 * right in x and down in y, and takes several hits before it disappears. Initialize shows the
 * sprite for the current level and claims each existing slot in the area. For every slot it saves
 * the gravity flag and the lock flags of any chip there, then turns gravity off and fully locks
 * the chip. Each hit lowers the level by one. At zero the saved flags are written back, gravity is
 * recalculated and the object is destroyed.
 */
using UnityEngine;
using Match3Engine.ObjectPool;
using Match3Engine.Memento;

namespace Match3Engine
{
    public class MultiBlock : Block
    {
        public int width;
        public int height;

        ChipDefData[] _defData;

        public override void Initialize()
        {
            // The current session event count is stamped here and stamped again on every hit in
            // TryCrush.
            eventCountBorn = SessionAssistant.EventCount;

            sr = GetComponent<SpriteRenderer>();

            // Sprites are indexed by level - 1, so level 1 shows sprites[0]; level must be between
            // 1 and sprites.Length.
            sr.sprite = sprites[level - 1];

            // One record per covered cell, allocated before SetBlockArea fills it and kept until
            // ResetBlockArea reads it back.
            _defData = new ChipDefData[GetArea()];
            SetBlockArea();
        }

        public override bool ProcessMatchIn()
        {
            // Returning false makes Slot.ProcessMatch go on to the chip and the slot's own match
            // handling instead of stopping at this block.
            return false;
        }

        public override bool ProcessMatchNear(int nearId)
        {
            // False lets Slot.ProcessMatchNear fall through to the neighbour slot's OnMatchNear.
            return false;
        }

        public override void TryCrush()
        {
            // Hits arriving at level 0 or below are ignored.
            if (0 < level)
            {
                eventCountBorn = SessionAssistant.EventCount;
                Crush();
            }
        }

        void Crush()
        {
            SessionAssistant.main.Pool.Pop( "GroundCrush", new AutoPushParticleEffect.Memento
            {
                position = transform.position,
                rotation = Quaternion.identity
            } );

            AudioAssistant.Shot ("BlockCrush");

            // Example: a level-3 block shows sprites[1] after the first hit and sprites[0] after
            // the second; the third hit reaches 0 and releases the area.
            level--;
            if (level == 0)
            {
                // The area is restored before SlotGravity.Reshading so the recalculation sees the
                // slots' own gravity flags again.
                ResetBlockArea();
                SlotGravity.Reshading();
                Destroy(gameObject);
                return;
            }

            sr.sprite = sprites[level - 1];
        }

        public int GetArea()
        {
            return width * height;
        }

        void SetBlockArea()
        {
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    // The anchor's x plus the column and y minus the row: the area grows toward
                    // lower y. Missing slots are skipped, and their records stay all false.
                    var slot = FieldAssistant.main.GetSlot(this.slot.x + x, this.slot.y - y);
                    if (slot)
                    {
                        // Column-major index x * height + y; with height 3, cell (1,2) maps to 5.
                        // ResetBlockArea uses the same formula, so width, height and the anchor
                        // slot must not change in between.
                        _defData[x * height + y] = new ChipDefData { gravitySlotLock = slot.gravity };
                        slot.gravity = false;

                        slot.SetBlock(this);
                        {
                            var chip = slot.GetChip();
                            if (chip)
                            {
                                // The chip's own flags are saved before they are forced to true,
                                // so they can be restored later.
                                _defData[x * height + y].gravityChipLock = chip.LockGravity;
                                _defData[x * height + y].matchChipLock = chip.LockMatch;
                                _defData[x * height + y].replaceChipLock = chip.LockReplace;
                                _defData[x * height + y].swapChipLock = chip.LockSwap;

                                chip.LockGravity = true;
                                chip.LockMatch = true;
                                chip.LockReplace = true;
                                chip.LockSwap = true;
                            }
                        }
                    }
                }
            }
        }

        void ResetBlockArea()
        {
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    var slot = FieldAssistant.main.GetSlot(this.slot.x + x, this.slot.y - y);
                    if (slot)
                    {
                        // Records for cells with no slot are never read, because the same null
                        // check guards them here.
                        var def = _defData[x * height + y];
                        slot.gravity = def.gravitySlotLock;
                        // Clearing the block reference lets Slot route matches, explosions and
                        // input to the chip or the slot again.
                        slot.SetBlock(null);
                        {
                            var chip = slot.GetChip();
                            if (chip)
                            {
                                chip.LockGravity = def.gravityChipLock;
                                chip.LockMatch = def.matchChipLock;
                                chip.LockReplace = def.replaceChipLock;
                                chip.LockSwap = def.swapChipLock;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Saved state for one covered cell: the slot's gravity flag and the four chip locks.
        /// </summary>
        private struct ChipDefData
        {
            public bool swapChipLock;
            public bool matchChipLock;
            public bool gravityChipLock;
            public bool replaceChipLock;
            public bool gravitySlotLock;
        }
    }
}
