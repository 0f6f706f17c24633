/*
 * Gathers slots of cached CoinContent items through their parent's GetSlot and hands them, with
 * count and blacklist, to Utils.RandomMigrate.
 */
using Match3Engine.Core.Filtering;
using System.Collections.Generic;

namespace Match3Engine.DragonRocketImpl.TargetFinding
{
	public class CoinFinder : IFinder<Slot>
	{
        private List<Slot> _cacheItemlist;
        private CastFilter<CoinContent, Slot> _itemFilter;

        public CoinFinder()
        {
            _cacheItemlist = new List<Slot>();
            // Only null entries are rejected. Each other coin is mapped through
            // GetParent().GetSlot(), so every non-null coin must have a parent.
            _itemFilter = new CastFilter<CoinContent, Slot>((coin) => coin != null, (coin) => coin.GetParent().GetSlot());
        }

        public void Get(ref List<Slot> result, int count, List<Slot> blacklist, FieldAssistant field)
        {
            List<CoinContent> cachedContent = field.GetCachedItems<CoinContent>();
            // A null or empty coin cache adds nothing.
            if (cachedContent != null && cachedContent.Count > 0)
            {
                _cacheItemlist.Clear();
                _itemFilter.Filtrate(ref _cacheItemlist, cachedContent);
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
