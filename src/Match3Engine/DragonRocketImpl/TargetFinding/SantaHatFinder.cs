/*
 * Targets cells around santa hats in two passes. The first takes the cell directly below each hat;
 * for any shortfall, the second takes the left and right neighbours of those lower cells. Hats
 * with no cell, or on the bottom row, give no target in either pass. Both caches are reused and
 * cleared at the start of each call that finds hats. Destroy sets them to null, so Get must not
 * follow it.
 */
using System.Collections.Generic;

namespace Match3Engine.DragonRocketImpl.TargetFinding
{
  public class SantaHatFinder : IFinder<Slot>
  {
    private List<Slot> _cacheBottomlist;
    private List<Slot> _cacheSlideSlotlist;
    private Core.Filtering.CastFilter<Slot, Slot> _leftSlideFilter;
    private Core.Filtering.CastFilter<Slot, Slot> _rightSlideFilter;
    private Core.Filtering.CastFilter<SantaHat, Slot> _bottomTargetFilter;

    public SantaHatFinder()
    {
      _cacheBottomlist = new List<Slot>();
      _cacheSlideSlotlist = new List<Slot>();

      // The test checks for a cell below before the projection reads it, so this filter never
      // yields null.
      _bottomTargetFilter = new Core.Filtering.CastFilter<SantaHat, Slot>(
        (item) => {
          return item.parentSlot != null && item.parentSlot.slot[Side.Bottom] != null;
        },
        (item) => {
          return item.parentSlot.slot[Side.Bottom];
        }
      );

      // Maps each cell to its left neighbour and drops cells on the left edge; the right filter
      // mirrors it on the other side.
      _leftSlideFilter = new Core.Filtering.CastFilter<Slot, Slot>(
        (slot) => {
          return slot[Side.Left] != null;
        },
        (slot) => {
          return slot[Side.Left];
        }
      );

      _rightSlideFilter = new Core.Filtering.CastFilter<Slot, Slot>(
        (slot) => {
          return slot[Side.Right] != null;
        },
        (slot) => {
          return slot[Side.Right];
        }
      );
    }

    #region IFinder<Slot> implementation
    public void Get(ref List<Slot> result, int count, List<Slot> blacklist, FieldAssistant field)
    {
      var list = field.GetCachedItems<SantaHat>();
      if (list != null && 0 < list.Count)
      {
        _cacheBottomlist.Clear();
        _cacheSlideSlotlist.Clear();

        _bottomTargetFilter.Filtrate(ref _cacheBottomlist, list);
        // This pass may fill the whole count on its own, and then the side pass is skipped.
        Utils.RandomMigrate<Slot>(result, _cacheBottomlist, count, blacklist);

        // The second pass runs only for the shortfall. With count 3 and 1 already taken, it asks
        // for 2. It draws from the side neighbours of the cells below, gathered again, since the
        // pass above emptied the list.
        if (result.Count < count)
        {
          _bottomTargetFilter.Filtrate(ref _cacheBottomlist, list);
          _leftSlideFilter.Filtrate(ref _cacheSlideSlotlist, _cacheBottomlist);
          _rightSlideFilter.Filtrate(ref _cacheSlideSlotlist, _cacheBottomlist);
          Utils.RandomMigrate<Slot>(result, _cacheSlideSlotlist, count - result.Count, blacklist);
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
    #endregion
  }
}
