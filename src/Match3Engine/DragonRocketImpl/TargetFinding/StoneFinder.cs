/*
 * Supplies dragon rocket targets from the Stone items cached by the field. Each stone is turned
 * into its slot, and stones whose slot is null are dropped. The slot list is then handed to
 * Utils.RandomMigrate together with result, count and blacklist.
 */
using Match3Engine.Core.Filtering;
using System.Collections.Generic;

namespace Match3Engine.DragonRocketImpl.TargetFinding
{
    public class StoneFinder : IFinder<Slot>
    {

        private List<Slot> _cacheItemlist;
        private CastFilter<Stone, Slot> _itemTargetFilter;

        public StoneFinder()
        {
            _cacheItemlist = new List<Slot>();
            _itemTargetFilter = new CastFilter<Stone, Slot>(chip => chip.slot != null, chip => chip.slot);
        }

        public void Get(ref List<Slot> result, int count, List<Slot> blacklist, FieldAssistant field)
        {
            List<Stone> items = field.GetCachedItems<Stone>();
            if (items != null && items.Count > 0)
            {
                // The scratch list is reused between calls, so it is cleared before each fill;
                // when there are no stones, result is left untouched.
                _cacheItemlist.Clear();
                _itemTargetFilter.Filtrate(ref _cacheItemlist, items);
                Match3Engine.Utils.RandomMigrate(result, _cacheItemlist, count, blacklist);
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
