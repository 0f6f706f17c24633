/*
 * Picks target slots for ground pieces. Cached GroundComposite items with a parentSlot give
 * parentSlot.slot as candidates, and RandomMigrate on the result draws from them using count and
 * the blacklist. A null or empty cache leaves the result as it was.
 */
using System.Collections.Generic;
using Match3Engine.Core.Filtering;

namespace Match3Engine.DragonRocketImpl.TargetFinding
{
    public class GroundFinder : IFinder<Slot>
    {
        /// <summary>
        /// Reused across calls; it is cleared at the start of each Get and again in Destroy.
        /// </summary>
        private List<Slot> _cacheGroundlist;
        private CastFilter<GroundComposite, Slot> _groundFilter;

        public GroundFinder()
        {
            _cacheGroundlist = new List<Slot>();
            _groundFilter = new CastFilter<GroundComposite, Slot>(ground => ground.parentSlot != null, ground => ground.parentSlot.slot);
        }

        public void Get(ref List<Slot> result, int count, List<Slot> blacklist, FieldAssistant field)
        {
            var itemList = field.GetCachedItems<GroundComposite>();
            if (itemList != null && 0 < itemList.Count)
            {
                _cacheGroundlist.Clear();
                _groundFilter.Filtrate(ref _cacheGroundlist, itemList);
                result.RandomMigrate(_cacheGroundlist, count, blacklist);
            }
        }

        public void Destroy()
        {
            _cacheGroundlist.Clear();
            _cacheGroundlist = null;
            _groundFilter = null;
        }
    }
}
