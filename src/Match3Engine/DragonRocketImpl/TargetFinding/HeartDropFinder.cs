/*
 * Targets the slots below heart drops and falls back to their side neighbours. Get first maps each
 * cached HeartDrop that has a parentSlot with a Bottom neighbour to that Bottom slot. It migrates
 * up to count of these into the result. If the result still holds fewer than count slots, the Left
 * and Right neighbours of those bottom slots are gathered into a second list, and only the
 * shortfall is requested from it.
 */
using Match3Engine.Core.Filtering;
using System.Collections.Generic;

namespace Match3Engine.DragonRocketImpl.TargetFinding
{
    public class HeartDropFinder : IFinder<Slot>
    {
        private List<Slot> _cacheBottomlist;
        private List<Slot> _cacheSlideSlotlist;

        private CastFilter<Slot, Slot> _leftSlideFilter;
        private CastFilter<Slot, Slot> _rightSlideFilter;

        private CastFilter<HeartDrop, Slot> _bottomTargetFilter;

        public HeartDropFinder()
        {
            _cacheBottomlist = new List<Slot>();
            _cacheSlideSlotlist = new List<Slot>();

            // A drop whose slot has no Bottom neighbour is skipped entirely, so it adds neither a
            // bottom candidate nor a side candidate.
            _bottomTargetFilter = new CastFilter<HeartDrop, Slot>(item => item.parentSlot != null && item.parentSlot.slot[Side.Bottom] != null, item => item.parentSlot.slot[Side.Bottom]);
            _leftSlideFilter = new CastFilter<Slot, Slot>(slot => slot[Side.Left] != null, slot => slot[Side.Left]);
            _rightSlideFilter = new CastFilter<Slot, Slot>(slot => slot[Side.Right] != null, slot => slot[Side.Right]);
        }

        public void Get(ref List<Slot> result, int count, List<Slot> blacklist, FieldAssistant field)
        {
            var itemList = field.GetCachedItems<HeartDrop>();
            if (itemList != null && 0 < itemList.Count)
            {
                _cacheBottomlist.Clear();
                _cacheSlideSlotlist.Clear();

                _bottomTargetFilter.Filtrate(ref _cacheBottomlist, itemList);
                result.RandomMigrate(_cacheBottomlist, count, blacklist);

                if (result.Count < count)
                {
                    _leftSlideFilter.Filtrate(ref _cacheSlideSlotlist, _cacheBottomlist);
                    _rightSlideFilter.Filtrate(ref _cacheSlideSlotlist, _cacheBottomlist);

                    // For example, with count 4 and 3 slots already in the result, this asks for 4
                    // - 3 = 1 more side slot.
                    result.RandomMigrate(_cacheSlideSlotlist, count - result.Count, blacklist);
                }
            }
        }

        public void Destroy()
        {
            _cacheBottomlist.Clear();
            _cacheSlideSlotlist.Clear();

            _cacheBottomlist = null;
            _cacheSlideSlotlist = null;

            _leftSlideFilter = null;
            _rightSlideFilter = null;

            _bottomTargetFilter = null;
        }
    }
}
