/*
 * Targets the cells that rainbow chips occupy and drops chips with no parent slot.
 * Utils.RandomMigrate then fills result with up to count of these cells. The cache is reused
 * between calls and cleared only when chips are found.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine.DragonRocketImpl.TargetFinding
{
  public class RainbowFinder : IFinder<Slot>
  {
    private List<Slot> _cacheItemlist;
    private Core.Filtering.CastFilter<RainbowChip, Slot> _itemTargetFilter;

    public RainbowFinder()
    {
      _cacheItemlist = new List<Slot>();

      _itemTargetFilter = new Core.Filtering.CastFilter<RainbowChip, Slot>(
        (rainbow) => {
          return rainbow.parentSlot != null;
        },
        (rainbow) => {
          return rainbow.parentSlot.slot;
        }
      );
    }

    #region IFinder<Slot> implementation
    public void Get(ref List<Slot> result, int count, List<Slot> blacklist, FieldAssistant field)
    {
      var list = field.GetCachedItems<RainbowChip>();
      if (list != null && 0 < list.Count)
      {
        _cacheItemlist.Clear();

        _itemTargetFilter.Filtrate(ref _cacheItemlist, list);
        Utils.RandomMigrate<Slot>(result, _cacheItemlist, count, blacklist);
      }
    }

    /// <summary>
    /// Sets the cache and filter to null, so a later Get that finds chips would throw.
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
