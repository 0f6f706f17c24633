/*
 * Targets the cells of berry chips that are on a cell and not being destroyed. Utils.RandomMigrate
 * then fills result with up to count of these cells, passing on the blacklist.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine.DragonRocketImpl.TargetFinding
{
  public class RandomChipFinder : IFinder<Slot>
  {
    private List<Slot> _cacheItemlist;
    private Core.Filtering.CastFilter<BerryChip, Slot> _itemTargetFilter;

    public RandomChipFinder()
    {
      _cacheItemlist = new List<Slot>();

      _itemTargetFilter = new Core.Filtering.CastFilter<BerryChip, Slot>(
        (chip) => {
          // A chip whose IsDestroing flag is set is left out even while it still has a cell.
          return chip.parentSlot != null && chip.IsDestroing == false;
        },
        (chip) => {
          return chip.parentSlot.slot;
        }
      );
    }

    #region IFinder<Slot> implementation
    public void Get(ref List<Slot> result, int count, List<Slot> blacklist, FieldAssistant field)
    {
      var list = field.GetCachedItems<BerryChip>();
      if (list != null && 0 < list.Count)
      {
        _cacheItemlist.Clear();

        _itemTargetFilter.Filtrate(ref _cacheItemlist, list);
        Utils.RandomMigrate<Slot>(result, _cacheItemlist, count, blacklist);
      }
    }

    /// <summary>
    /// Sets the fields to null, so Get must not run after this.
    /// </summary>
    public void Destroy()
    {
      _cacheItemlist.Clear();
      _cacheItemlist = null;
      _itemTargetFilter = null;
    }
    #endregion
  }
}
