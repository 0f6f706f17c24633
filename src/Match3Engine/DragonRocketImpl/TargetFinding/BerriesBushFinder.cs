/*
 * Gathers the slots of cached BerriesBush items that have a slot and lets Utils.RandomMigrate take
 * up to count of them, honoring the blacklist.
 */
using Match3Engine.Core.Filtering;
using System.Collections.Generic;

namespace Match3Engine.DragonRocketImpl.TargetFinding
{
    public class BerriesBushFinder : IFinder<Slot>
    {
        /// <summary>
        /// Kept between calls and cleared before each fill, so no list is allocated per request.
        /// </summary>
        private List<Slot> _cacheItemlist;
        private CastFilter<BerriesBush, Slot> _bushFilter;

        public BerriesBushFinder()
        {
            _cacheItemlist = new List<Slot>();
            _bushFilter = new CastFilter<BerriesBush, Slot>(bush => bush.slot != null , bush => bush.slot);
        }

        public void Get(ref List<Slot> result, int count, List<Slot> blacklist, FieldAssistant field)
        {
            List<BerriesBush> cachedBush = field.GetCachedItems<BerriesBush>();
            // Nothing is added when the cache is null or empty.
            if (cachedBush != null && cachedBush.Count > 0)
            {
                _cacheItemlist.Clear();
                _bushFilter.Filtrate(ref _cacheItemlist, cachedBush);
                Utils.RandomMigrate(result, _cacheItemlist, count, blacklist);
            }
        }

        public void Destroy()
        {
            _cacheItemlist.Clear();
            _cacheItemlist = null;
            _bushFilter = null;
        }
    }
}
