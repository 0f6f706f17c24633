/*
 * Gathers slots of cached BlockChip items that sit in a slot and are not being destroyed, then
 * hands them to Utils.RandomMigrate with count and blacklist.
 */
using Match3Engine.Core.Filtering;
using System.Collections.Generic;

namespace Match3Engine.DragonRocketImpl.TargetFinding
{
    public class BlockFinder : IFinder<Slot>
    {
        private List<Slot> _cacheItemlist;
        private CastFilter<BlockChip, Slot> _itemTargetFilter;

        public BlockFinder()
        {
            _cacheItemlist = new List<Slot>();
            // Blocks already being destroyed are excluded, so a block that is already breaking is
            // not targeted.
            _itemTargetFilter = new CastFilter<BlockChip, Slot>(chip => chip.parentSlot != null && !chip.IsDestroing, chip=>chip.parentSlot.slot);
        }

        public void Get(ref List<Slot> result, int count, List<Slot> blacklist, FieldAssistant field)
        {
            List<BlockChip> cachedChips =  field.GetCachedItems<BlockChip>();
            // An absent or empty cache leaves result unchanged.
            if (cachedChips != null && cachedChips.Count > 0)
            {
                _cacheItemlist.Clear();
                _itemTargetFilter.Filtrate(ref _cacheItemlist, cachedChips);
                Utils.RandomMigrate(result, _cacheItemlist, count, blacklist);
            }
        }

        public void Destroy()
        {
            _cacheItemlist.Clear();
            _cacheItemlist = null;
            _itemTargetFilter = null;
        }
    }

}
