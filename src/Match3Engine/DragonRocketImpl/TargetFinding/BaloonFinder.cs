/*
 * Finds BallonChip items in the field cache that have a parent slot, turns them into slots and
 * passes them to Utils.RandomMigrate with count and blacklist.
 */
using Match3Engine.Core.Filtering;
using System.Collections.Generic;

namespace Match3Engine.DragonRocketImpl.TargetFinding
{
    public class BaloonFinder : IFinder<Slot>
    {
        /// <summary>
        /// Reusable candidate list, cleared at the start of each Get that finds balloons.
        /// </summary>
        private List<Slot> _cacheLizardlist;
        private CastFilter<BallonChip, Slot> _ballonTargetFilter;

        public BaloonFinder()
        {
            _cacheLizardlist = new List<Slot>();
            _ballonTargetFilter = new CastFilter<BallonChip, Slot>(ballon => ballon.parentSlot != null, lizard => lizard.parentSlot.slot);
        }

        public void Get(ref List<Slot> result, int count, List<Slot> blacklist, FieldAssistant field)
        {
            List<BallonChip> cachedBallon = field.GetCachedItems<BallonChip>();
            // If no balloons are cached, the method returns without touching result.
            if (cachedBallon != null && cachedBallon.Count > 0)
            {
                _cacheLizardlist.Clear();
                _ballonTargetFilter.Filtrate(ref _cacheLizardlist, cachedBallon);
                Utils.RandomMigrate(result, _cacheLizardlist, count, blacklist);
            }
        }

        public void Destroy()
        {
            _cacheLizardlist.Clear();
            _cacheLizardlist = null;
            _ballonTargetFilter = null;
        }
    }

}
