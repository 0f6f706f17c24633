/*
 * Picks target slots from jelly. Cached Jelly items are mapped straight to their own slot field
 * rather than to a parentSlot. Slots already in the blacklist are removed, and the rest go to
 * RandomMigrate on the result with count and the blacklist.
 */
using Match3Engine.Core.Filtering;
using System.Collections.Generic;

namespace Match3Engine.DragonRocketImpl.TargetFinding
{
    public class GrassFinder : IFinder<Slot>
    {
        private List<Slot> _cacheItemlist;
        private CastFilter<Jelly, Slot> _itemTargetFilter;

        public GrassFinder()
        {
            _cacheItemlist = new List<Slot>();
            _itemTargetFilter = new CastFilter<Jelly, Slot>(jelly => jelly.slot != null, jelly => jelly.slot);
        }

        public void Get(ref List<Slot> result, int count, List<Slot> blacklist, FieldAssistant field)
        {
            var itemList = field.GetCachedItems<Jelly>();
            if (itemList != null && 0 < itemList.Count)
            {
                _cacheItemlist.Clear();
                _itemTargetFilter.Filtrate(ref _cacheItemlist, itemList);

                // After a removal the later elements shift down one place. Stepping i back makes
                // the loop test the element that moved into the current index; without it, two
                // blacklisted slots in a row would leave the second one in.
                for (int i = 0; i < _cacheItemlist.Count; i++)
                {
                    if (blacklist.Contains(_cacheItemlist[i]))
                    {
                        _cacheItemlist.Remove(_cacheItemlist[i]);
                        i--;
                    }
                }

                result.RandomMigrate(_cacheItemlist, count, blacklist);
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
