/*
 * Snapshot of a chip's five lock flags. Set and the Chip constructor copy them from a chip, and
 * Restore writes them back onto any chip. A ChipDef made with the empty constructor restores all
 * five flags as false. One snapshot can be restored any number of times, because Restore never
 * changes the stored values.
 */
using UnityEngine;

namespace Match3Engine.Tools
{
    public class ChipDef
    {
        private bool _lockSwap;
        private bool _lockDestroy;
        private bool _lockGravity;
        private bool _lockMatch;
        private bool _lockReplace;

        public ChipDef()
        {
        }

        public ChipDef(Chip chip)
        {
            _lockSwap = chip.LockSwap;
            _lockDestroy = chip.LockDestroy;
            _lockGravity = chip.LockGravity;
            _lockMatch = chip.LockMatch;
            _lockReplace = chip.LockReplace;
        }

        public void Set(Chip chip)
        {
            _lockSwap = chip.LockSwap;
            _lockDestroy = chip.LockDestroy;
            _lockGravity = chip.LockGravity;
            _lockMatch = chip.LockMatch;
            _lockReplace = chip.LockReplace;
        }

        public void Restore(Chip chip)
        {
            chip.LockSwap = _lockSwap;
            chip.LockDestroy = _lockDestroy;
            chip.LockGravity = _lockGravity;
            chip.LockMatch = _lockMatch;
            chip.LockReplace = _lockReplace;
        }
    }
}
