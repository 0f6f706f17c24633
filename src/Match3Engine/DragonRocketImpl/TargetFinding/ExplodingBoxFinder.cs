/*
 * Picks target slots for exploding boxes. Cached ExplodingBox items that sit in a parentSlot
 * become candidates through parentSlot.slot. RandomMigrate on the result then takes from them
 * using the requested count and the blacklist.
 */
using Match3Engine.Core.Filtering;
using System.Collections.Generic;

namespace Match3Engine.DragonRocketImpl.TargetFinding
{
    public class ExplodingBoxFinder : IFinder<Slot>
    {
        private List<Slot> _cacheItemlist;
        private CastFilter<ExplodingBox, Slot> _itemFilter;

        public ExplodingBoxFinder()
        {
            _cacheItemlist = new List<Slot>();
            // The lambda parameter is named plateFruits but receives ExplodingBox items; both the
            // test and the selector go through its parentSlot.
            _itemFilter = new CastFilter<ExplodingBox, Slot>(plateFruits => plateFruits.parentSlot != null, plateFruits => plateFruits.parentSlot.slot);
        }

        public void Get(ref List<Slot> result, int count, List<Slot> blacklist, FieldAssistant field)
        {
            var itemList = field.GetCachedItems<ExplodingBox>();
            if (itemList != null && 0 < itemList.Count)
            {
                _cacheItemlist.Clear();
                _itemFilter.Filtrate(ref _cacheItemlist, itemList);
                result.RandomMigrate(_cacheItemlist, count, blacklist);
            }
        }

        public void Destroy()
        {
            _cacheItemlist.Clear();
            _cacheItemlist = null;
            _itemFilter = null;
        }
    }
}
