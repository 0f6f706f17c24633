/*
 * Gathers slots of cached bombs with one blast radius, skipping bombs without a slot or already
 * being destroyed, and passes them to Utils.RandomMigrate.
 */
using Match3Engine.Core.Filtering;
using System.Collections.Generic;

namespace Match3Engine.DragonRocketImpl.TargetFinding
{
    public class BombFinder : IFinder<Slot> 
    {
        private List<Slot> _cacheBomblist;
        private CastFilter<Bomb, Slot> _bombTargetFilter;

        /// <summary>
        /// radius picks which bomb size this instance matches. DragonTargetFinder creates one
        /// instance per radius 0–3.
        /// </summary>
        public BombFinder(int radius)
        {
            _cacheBomblist = new List<Slot>();
            _bombTargetFilter = new CastFilter<Bomb, Slot>(bomb => bomb.Radius == radius && bomb.parentSlot != null && !bomb.IsDestroing, bomb => bomb.parentSlot.slot);
        }

        public void Get(ref List<Slot> result, int count, List<Slot> blacklist, FieldAssistant field)
        {
            List<Bomb> cachedChips = field.GetCachedItems<Bomb>();
            // Without cached bombs, result is left as it was.
            if(cachedChips != null && cachedChips.Count > 0)
            {
                _cacheBomblist.Clear();
                _bombTargetFilter.Filtrate(ref _cacheBomblist, cachedChips);
                Utils.RandomMigrate(result, _cacheBomblist, count, blacklist);
            }
        }

        public void Destroy()
        {
            _cacheBomblist.Clear();
            _cacheBomblist = null;
            _bombTargetFilter = null;
        }
    }

}
