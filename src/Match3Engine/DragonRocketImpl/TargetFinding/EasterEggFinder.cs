/*
 * Picks target slots for Easter eggs. Cached EasterEgg items with a parentSlot are mapped to
 * parentSlot.slot and handed to RandomMigrate on the result, together with count and blacklist. A
 * null or empty cache leaves the result unchanged.
 */
using Match3Engine.Core.Filtering;
using System.Collections.Generic;

namespace Match3Engine.DragonRocketImpl.TargetFinding
{
    public class EasterEggFinder : IFinder<Slot>
    {
        private List<Slot> _cacheItemlist;
        private CastFilter<EasterEgg, Slot> _itemTargetFilter;

        public EasterEggFinder()
        {
            _cacheItemlist = new List<Slot>();
            _itemTargetFilter = new CastFilter<EasterEgg, Slot>(item => item.parentSlot != null, item => item.parentSlot.slot);
        }
        
        public void Get(ref List<Slot> result, int count, List<Slot> blacklist, FieldAssistant field)
        {
            var itemList = field.GetCachedItems<EasterEgg>();
            if (itemList != null && 0 < itemList.Count)
            {
                _cacheItemlist.Clear();
                _itemTargetFilter.Filtrate(ref _cacheItemlist, itemList);
                result.RandomMigrate(_cacheItemlist, count, blacklist);
            }
        }
        
        /// <summary>
        /// Destroy must be the last call, since Get clears the list that is nulled here.
        /// </summary>
        public void Destroy()
        {
            _cacheItemlist.Clear();
            _cacheItemlist = null;
            _itemTargetFilter = null;
        }
    }
}
