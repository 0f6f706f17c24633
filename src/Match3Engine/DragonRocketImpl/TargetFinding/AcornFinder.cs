/*
 * Gathers slots of cached AcornChip items that still have a parent slot and passes them to
 * Utils.RandomMigrate with the requested count and the blacklist.
 */
using Match3Engine.Core.Filtering;
using System.Collections.Generic;

namespace Match3Engine.DragonRocketImpl.TargetFinding
{
    public class AcornFinder : IFinder<Slot>
    {
        /// <summary>
        /// Reused on every call instead of being allocated anew, and cleared before each fill.
        /// </summary>
        private List<Slot> _cacheItemlist;
        private CastFilter<AcornChip, Slot> _itemFilter;

        public AcornFinder()
        {
            _cacheItemlist = new List<Slot>();
            _itemFilter = new CastFilter<AcornChip, Slot>(acorn => acorn.parentSlot != null , acorn => acorn.parentSlot.slot);
        }

        public void Get(ref List<Slot> result, int count, List<Slot> blacklist, FieldAssistant field)
        {
            List<AcornChip> cachedAcorns = field.GetCachedItems<AcornChip>();
            // If the field has no cached acorns, result is left unchanged.
            if (cachedAcorns != null && cachedAcorns.Count > 0)
            {
                _cacheItemlist.Clear();
                _itemFilter.Filtrate(ref _cacheItemlist, cachedAcorns);
                Utils.RandomMigrate(result, _cacheItemlist, count, blacklist);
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
