/*
 * Picks target slots for color balls. Each Get reads the field's cached ColorBall items and keeps
 * those with a parentSlot. It maps each kept item to parentSlot.slot and passes the slots to
 * RandomMigrate on the caller's result, with the requested count and the blacklist.
 */
using Match3Engine.Core.Filtering;
using System.Collections.Generic;

namespace Match3Engine.DragonRocketImpl.TargetFinding
{
    public class ColorBallFinder : IFinder<Slot>
    {
        /// <summary>
        /// Reused across calls and cleared at the start of each Get, so slots from an earlier call
        /// never carry over.
        /// </summary>
        private List<Slot> _cacheItemlist;
        private CastFilter<ColorBall, Slot> _itemTargetFilter;

        public ColorBallFinder()
        {
            _cacheItemlist = new List<Slot>();
            _itemTargetFilter = new CastFilter<ColorBall, Slot>(item => item.parentSlot != null, item => item.parentSlot.slot);
        }

        public void Get(ref List<Slot> result, int count, List<Slot> blacklist, FieldAssistant field)
        {
            var itemList = field.GetCachedItems<ColorBall>();
            if (itemList != null && 0 < itemList.Count)
            {
                _cacheItemlist.Clear();
                _itemTargetFilter.Filtrate(ref _cacheItemlist, itemList);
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
