/*
 * Marks the chip on the same GameObject as an Empty cell that cannot be swapped, destroyed,
 * matched, moved by gravity or replaced, and keeps this behaviour in the field's item cache while
 * it exists.
 */
using UnityEngine;

namespace Match3Engine
{
    public class Empty : ChipBehaviour
    {
        private Chip chip;
        void Awake()
        {
            chip = GetComponent<Chip>();
            chip.chipType = Chip.ChipType.Empty;
            chip.LockSwap = true;
            chip.LockDestroy = true;
            chip.LockMatch = true;
            chip.LockGravity = true;
            chip.LockReplace = true;
            FieldAssistant.main.CacheItem(this);
        }
        void OnDestroy()
        {
            FieldAssistant.main.RemoveCachedItem(this);
        }
        public override Chip GetChip()
        {
            return chip;
        }
    }

}
