/*
 * Marks a slot with plus, color and random settings and stays in the FieldAssistant cache while it
 * exists. It reports its slot's chip and needs no initialization.
 */
using UnityEngine;

namespace Match3Engine
{
    public class LizardHole : Immovable
    {
        public Slot slot;
        
        public bool plus;

        public int color;
        
        public bool random;

        void Awake()
        {
            FieldAssistant.main.CacheItem(this);
        }
    
        void OnDestroy()
        {
            FieldAssistant.main.RemoveCachedItem(this);
        }

        public override void Initialize()
        {
        }

        public override Chip GetChip()
        {
            return slot.GetChip();
        }
    }
}
