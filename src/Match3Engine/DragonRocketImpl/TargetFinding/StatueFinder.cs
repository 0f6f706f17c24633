/*
 * Targets the cells of statue chips that are on a cell. Utils.RandomMigrate then fills result with
 * up to count of these cells.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine.DragonRocketImpl.TargetFinding
{
  public class StatueFinder : IFinder<Slot>
  {
    private List<Slot> _cacheItemlist;
    private Core.Filtering.CastFilter<StatueChip, Slot> _itemTargetFilter;

    public StatueFinder()
    {
      _cacheItemlist = new List<Slot>();

      _itemTargetFilter = new Core.Filtering.CastFilter<StatueChip, Slot>(
        (item) => {
          return item.parentSlot != null;
        },
        (item) => {
          return item.parentSlot.slot;
        }
      );
    }

    #region IFinder<Slot> implementation
    public void Get(ref List<Slot> result, int count, List<Slot> blacklist, FieldAssistant field)
    {
      // Unlike the other finders, this one scans every chip on the field and builds new lists by
      // type on each call instead of reading a per-type cache, so its cost grows with the whole
      // board.
      var list = field.allChips.FindAll(x => x is StatueChip).ConvertAll(x => x as StatueChip);
      if (list != null && 0 < list.Count)
      {
        _cacheItemlist.Clear();

        _itemTargetFilter.Filtrate(ref _cacheItemlist, list);
        Utils.RandomMigrate<Slot>(result, _cacheItemlist, count, blacklist);
      }
    }

    public void Destroy()
    {
      _cacheItemlist.Clear();
      _cacheItemlist = null;
      _itemTargetFilter = null;
    }
    #endregion
  }
}
