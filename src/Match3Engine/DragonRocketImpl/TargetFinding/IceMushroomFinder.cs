/*
 * Picks target cells around ice mushrooms for the caller's result list, in up to three passes that
 * each ask only for the shortfall left by the pass before. The first pass takes the cells of
 * mushrooms that sit on a cell and still have abilities. The second takes the cell directly below
 * each mushroom, and the third takes the left and right neighbours of those lower cells. Two
 * reused caches hold the candidates and are cleared at the start of each call that finds
 * mushrooms. Destroy sets them to null, so Get must not be called after it.
 */
using System.Collections.Generic;

namespace Match3Engine.DragonRocketImpl.TargetFinding
{
  public class IceMushroomFinder : IFinder<Slot>
  {
    private List<Slot> _cacheBottomlist;
    private List<Slot> _cacheSlideSlotlist;
    private Core.Filtering.CastFilter<Slot, Slot> _leftSlideFilter;
    private Core.Filtering.CastFilter<Slot, Slot> _rightSlideFilter;
    private Core.Filtering.CastFilter<IceMushroom, Slot> _targetFilter;
    private Core.Filtering.CastFilter<IceMushroom, Slot> _bottomTargetFilter;

    public IceMushroomFinder()
    {
      _cacheBottomlist = new List<Slot>();
      _cacheSlideSlotlist = new List<Slot>();

      // The first lambda decides which mushrooms pass and the second picks the cell taken from
      // each; the test also keeps the projection from reading a missing parentSlot.
      _targetFilter = new Core.Filtering.CastFilter<IceMushroom, Slot>(
        (mushroom) => {
          return mushroom.parentSlot != null && !mushroom.EmptyAbilityList;
        },
        (mushroom) => {
          return mushroom.parentSlot.slot;
        }
      );

      // Keeps mushrooms that have a cell below them and yields that lower cell, so mushrooms on
      // the bottom row drop out.
      _bottomTargetFilter = new Core.Filtering.CastFilter<IceMushroom, Slot>(
        (item) => {
          return item.parentSlot != null && item.parentSlot.slot[Side.Bottom] != null;
        },
        (item) => {
          return item.parentSlot.slot[Side.Bottom];
        }
      );

      // Turns each cell into its left neighbour and drops cells on the left edge; the right filter
      // below mirrors it.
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
      var list = field.GetCachedItems<IceMushroom>();
      // With no cached mushrooms the method returns and result is left as it was.
      if (list != null && 0 < list.Count)
      {
        _cacheBottomlist.Clear();
        _cacheSlideSlotlist.Clear();

        _targetFilter.Filtrate(ref _cacheBottomlist, list);
        // Only this pass asks for the full count; later passes ask for count minus what result
        // already holds, so with count 3 and 2 taken they ask for 1.
        Utils.RandomMigrate<Slot>(result, _cacheBottomlist, count, blacklist);

        if (result.Count < count)
        {
          _bottomTargetFilter.Filtrate(ref _cacheBottomlist, list);
          Utils.RandomMigrate<Slot>(result, _cacheBottomlist, count - result.Count, blacklist);
        }

        // The last pass draws from the side neighbours of the cells below for whatever is still
        // missing; the cells below are gathered again, since the pass above emptied the list.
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
