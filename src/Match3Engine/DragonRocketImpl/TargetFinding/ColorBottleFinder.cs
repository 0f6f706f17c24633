/*
 * Finds slots for unfilled color bottles indirectly. Each bottle that sits in a slot and is not
 * Filled gets a BerriFinder for its TargetColor. These finders add matching slots to one shared
 * list until it holds count slots. That list is then passed to RandomMigrate on the result, with
 * the blacklist.
 */
using Match3Engine.Core.Filtering;
using System.Collections.Generic;

namespace Match3Engine.DragonRocketImpl.TargetFinding
{
    public class ColorBottleFinder : IFinder<Slot>
    {
        private List<Slot> _cacheSlotlist;
        private List<ColorBottle> _cacheItemlist;
        private Filter<ColorBottle> _itemFilter;

        public ColorBottleFinder()
        {
            _cacheSlotlist = new List<Slot>();
            _cacheItemlist = new List<ColorBottle>();
            _itemFilter = new Filter<ColorBottle>(bottle => bottle.parentSlot != null && bottle.parentSlot.slot != null && !bottle.Filled);
        }

        public void Get(ref List<Slot> result, int count, List<Slot> blacklist, FieldAssistant field)
        {
            var itemList = field.GetCachedItems<ColorBottle>();
            if (itemList != null && 0 < itemList.Count)
            {
                _cacheSlotlist.Clear();
                _cacheItemlist.Clear();

                var target = false;
                _itemFilter.Filtrate(ref _cacheItemlist, itemList);
                // The loop stops once enough slots are gathered, and each bottle's finder is asked
                // only for the shortfall. For example, with count 3 and 2 slots from the first
                // bottle, the second bottle is asked for 1.
                for (int i = 0; i < _cacheItemlist.Count && !target; i++)
                {
                    var bucket = _cacheItemlist[i];
                    IFinder<Slot> colorFinder = new BerriFinder(bucket.TargetColor);
                    colorFinder.Get(ref _cacheSlotlist, count - _cacheSlotlist.Count, blacklist, field);
                    target = count <= _cacheSlotlist.Count;
                }

                result.RandomMigrate(_cacheSlotlist, count, blacklist);
            }
        }

        public void Destroy()
        {
            _cacheSlotlist.Clear();
            _cacheItemlist.Clear();
            _cacheSlotlist = null;
            _cacheItemlist = null;
            _itemFilter = null;
        }
    }
}
