/*
 * Picks target cells around mushroom chips for the caller's result, in up to three passes that
 * each ask only for the shortfall. The first pass takes the cells of chips that sit on a cell and
 * still have abilities. The fallback passes use BottomSlotFiltrate. For each chip it takes the
 * previous cell when that cell is blocked, or else walks down the column to the first impassable
 * cell that holds no mushroom chip. The last pass then takes the left and right neighbours of
 * those fallback cells. Destroy sets the caches to null, so Get must not follow it.
 */
using System.Collections.Generic;

namespace Match3Engine.DragonRocketImpl.TargetFinding
{
  public class JuiceFinder : IFinder<Slot>
  {
    private List<Slot> _cacheBottomlist;
    private List<Slot> _cacheSlideSlotlist;
    private Core.Filtering.CastFilter<MushroomChip, Slot> _targetFilter;
    private Core.Filtering.CastFilter<Slot, Slot> _leftSlideFilter;
    private Core.Filtering.CastFilter<Slot, Slot> _rightSlideFilter;

    public JuiceFinder()
    {
      _cacheBottomlist = new List<Slot>();
      _cacheSlideSlotlist = new List<Slot>();

      _targetFilter = new Core.Filtering.CastFilter<MushroomChip, Slot>(
        (chip) => {
          return chip.parentSlot != null && !chip.EmptyAbilityList;
        },
        (chip) => {
          return chip.parentSlot.slot;
        }
      );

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
      var list = field.GetCachedItems<MushroomChip>();
      if (list != null && 0 < list.Count)
      {
        _cacheBottomlist.Clear();
        _cacheSlideSlotlist.Clear();

        _targetFilter.Filtrate(ref _cacheBottomlist, list);
        Utils.RandomMigrate<Slot>(result, _cacheBottomlist, count, blacklist);

        if (result.Count < count)
        {
          BottomSlotFiltrate(ref _cacheBottomlist, list);
          Utils.RandomMigrate<Slot>(result, _cacheBottomlist, count - result.Count, blacklist);
        }

        // The fallback cells are gathered again, since the pass above emptied the list.
        if (result.Count < count)
        {
          BottomSlotFiltrate(ref _cacheBottomlist, list);
          _leftSlideFilter.Filtrate(ref _cacheSlideSlotlist, _cacheBottomlist);
          _rightSlideFilter.Filtrate(ref _cacheSlideSlotlist, _cacheBottomlist);

          Utils.RandomMigrate<Slot>(result, _cacheSlideSlotlist, count - result.Count, blacklist);
        }
      }
    }

    /// <summary>
    /// Appends at most one fallback cell per chip and never clears the list, so whatever the list
    /// already holds stays in it.
    /// </summary>
    private void BottomSlotFiltrate(ref List<Slot> cacheBottomlist, List<MushroomChip> itemlist)
    {
      Slot targetSlot;
      for (int i = 0; i < itemlist.Count; i++)
      {
        if (CheckBlock(itemlist[i]))
        {
          targetSlot = itemlist[i].prevSlot.slot;
        }
        else
        {
          targetSlot = GetBottomSlot(itemlist[i]);
        }

        if (targetSlot != null)
        {
          cacheBottomlist.Add(targetSlot);
        }
      }
    }

    /// <summary>
    /// Returns true only for a chip that has left its cell (parentSlot is null) and whose previous
    /// cell reports a block; a chip still on a cell always gives false.
    /// </summary>
    private bool CheckBlock(MushroomChip chip)
    {
      bool hasBlock = false;
      if (chip.parentSlot == null)
      {
        Slot parent = chip.prevSlot.slot;
        if (parent.HasBlock())
        {
          hasBlock = true;
        }
      }

      return hasBlock;
    }

    /// <summary>
    /// Walks down from the chip's cell, skipping passable cells and impassable cells that hold a
    /// mushroom chip. It returns the first impassable cell that is empty or holds another kind of
    /// chip. Reaching the bottom edge, or starting with no cell, gives null. Example: below the
    /// chip lie a passable cell and then an impassable cell with a berry; the walk passes the first
    /// cell and returns the second.
    /// </summary>
    private Slot GetBottomSlot(MushroomChip chip)
    {
      Slot slot = null;
      Slot parent = chip.parentSlot != null ? chip.parentSlot.slot : null;
      bool stop = chip.parentSlot == null;
      while (stop == false)
      {
        parent = parent[Side.Bottom];

        if (parent != null)
        {
          if (parent.passable == false)
          {
            if (parent.GetChip() == null || parent.GetChip() as MushroomChip == null)
            {
              // stop is always false inside the loop, so negating it ends the walk.
              stop = !stop;
              slot = parent;
            }
          }
        }
        else
        {
          stop = !stop;
        }
      }

      return slot;
    }

    public void Destroy()
    {
      _cacheBottomlist.Clear();
      _cacheSlideSlotlist.Clear();

      _cacheBottomlist = null;
      _cacheSlideSlotlist = null;

      _leftSlideFilter = null;
      _rightSlideFilter = null;
    }
    #endregion
  }
}
