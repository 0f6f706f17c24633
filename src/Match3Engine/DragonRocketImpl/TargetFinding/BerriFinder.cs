/*
 * Picks slots of berry chips with one id, topping up with same-id flowerbeds when berries alone do
 * not reach the requested count.
 */
using Match3Engine.Core.Filtering;
using System.Collections.Generic;
using System;

namespace Match3Engine.DragonRocketImpl.TargetFinding
{

    public class BerriFinder : IFinder<Slot>
    {
        private List<Slot> _cacheItemlist;
        private CastFilter<BerryChip, Slot> _itemTargetFilter;
        private CastFilter<Flowerbed, Slot> _flowerbedTargetFilter;

        public BerriFinder(int berryId)
        {
            _cacheItemlist = new List<Slot>();
            // Only berries of the configured id that sit in a slot and are not being destroyed
            // qualify. Flowerbeds need only a matching id.
            _itemTargetFilter = new CastFilter<BerryChip, Slot>(chip => chip.id == berryId && chip.parentSlot != null && !chip.IsDestroing, chip=>chip.parentSlot.slot);
            _flowerbedTargetFilter = new CastFilter<Flowerbed, Slot>(flowerbed=> flowerbed.id == berryId, flowerbed => flowerbed.slot);
        }

        public void Get(ref List<Slot> result, int count, List<Slot> blacklist, FieldAssistant field)
        {
            List<BerryChip> cachedChips =  field.GetCachedItems<BerryChip>();
            // Flowerbeds are considered only when at least one BerryChip is cached, so a board
            // with only flowerbeds yields nothing.
            if (cachedChips != null && cachedChips.Count > 0)
            {
                _cacheItemlist.Clear();
                _itemTargetFilter.Filtrate(ref _cacheItemlist, cachedChips);
                Utils.RandomMigrate(result, _cacheItemlist, count, blacklist);

                // Example: count 3 and one eligible berry leaves result at 1. Flowerbed slots are
                // appended to the same candidate list, which still holds the berry slots, and a
                // second RandomMigrate runs.
                if (result.Count < count)
                {
                    var FlowerbedChips = field.GetCachedItems<Flowerbed>();
                    if (FlowerbedChips != null && FlowerbedChips.Count > 0) _flowerbedTargetFilter.Filtrate(ref _cacheItemlist, FlowerbedChips);
                }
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
