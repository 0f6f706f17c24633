/*
 * Finds ToyBox targets for the dragon rocket. Each cached ToyBox that has a parent slot holder is
 * mapped to that holder's slot, and the resulting list goes to Utils.RandomMigrate with result,
 * count and blacklist.
 */
using Match3Engine.Core.Filtering;
using System.Collections.Generic;

namespace Match3Engine.DragonRocketImpl.TargetFinding
{
    public class ToyBoxFinder : IFinder<Slot>
    {

        private List<Slot> _cacheItemlist;
        private CastFilter<ToyBox, Slot> _itemTargetFilter;

        public ToyBoxFinder()
        {
            _cacheItemlist = new List<Slot>();
            _itemTargetFilter = new CastFilter<ToyBox, Slot>(item => item.parentSlot != null, item => item.parentSlot.slot);
        }

        public void Get(ref List<Slot> result, int count, List<Slot> blacklist, FieldAssistant field)
        {
            List<ToyBox> items = field.GetCachedItems<ToyBox>();
            if (items != null && items.Count > 0)
            {
                _cacheItemlist.Clear();
                _itemTargetFilter.Filtrate(ref _cacheItemlist, items);
                Match3Engine.Utils.RandomMigrate(result, _cacheItemlist, count, blacklist);
            }
        }

        /// <summary>
        /// Destroy clears the scratch list and drops both references, so Get must not be called
        /// afterwards.
        /// </summary>
        public void Destroy()
        {
            _cacheItemlist.Clear();
            _cacheItemlist = null;
            _itemTargetFilter = null;
        }
    }
}
