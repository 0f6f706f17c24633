/*
 * Gathers slots of cached AutoFeeder items whose parent slot has a slot and hands them, with count
 * and blacklist, to Utils.RandomMigrate to fill result.
 */
using Match3Engine.Core.Filtering;
using System.Collections.Generic;

namespace Match3Engine.DragonRocketImpl.TargetFinding
{
    public class AutoFeederFinder : IFinder<Slot>
    {
        /// <summary>
        /// A scratch list shared across calls, cleared before each Filtrate so earlier candidates
        /// do not leak in.
        /// </summary>
        private List<Slot> _cacheItemlist;
        private CastFilter<AutoFeeder, Slot> _autoFeederFilter;

        public AutoFeederFinder()
        {
            _cacheItemlist = new List<Slot>();
            _autoFeederFilter = new CastFilter<AutoFeeder, Slot>(item => item.parentSlot.slot != null , item => item.parentSlot.slot);
        }

        public void Get(ref List<Slot> result, int count, List<Slot> blacklist, FieldAssistant field)
        {
            List<AutoFeeder> cachedAutoFeeder = field.GetCachedItems<AutoFeeder>();
            // A null or empty cache adds nothing to result.
            if (cachedAutoFeeder != null && cachedAutoFeeder.Count > 0)
            {
                _cacheItemlist.Clear();
                _autoFeederFilter.Filtrate(ref _cacheItemlist, cachedAutoFeeder);
                Utils.RandomMigrate(result, _cacheItemlist, count, blacklist);
            }
        }

        public void Destroy()
        {
            _cacheItemlist.Clear();
            _cacheItemlist = null;
            _autoFeederFilter = null;
        }
    }
}
