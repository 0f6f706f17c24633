/*
 * Targets the cells that snowflakes occupy, skipping snowflakes with no parent slot. It passes
 * them, with the blacklist, to Utils.RandomMigrate to fill result with up to count cells.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine.DragonRocketImpl.TargetFinding
{
  public class SnowflakeFinder : IFinder<Slot>
  {
    private List<Slot> _cacheItemlist;
    private Core.Filtering.CastFilter<Snowflake, Slot> _itemTargetFilter;

    public SnowflakeFinder()
    {
      _cacheItemlist = new List<Slot>();

      _itemTargetFilter = new Core.Filtering.CastFilter<Snowflake, Slot>(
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
      // With no cached snowflakes the method returns without touching result or clearing the
      // cache.
      var list = field.GetCachedItems<Snowflake>();
      if (list != null && 0 < list.Count)
      {
        _cacheItemlist.Clear();

        _itemTargetFilter.Filtrate(ref _cacheItemlist, list);
        Utils.RandomMigrate<Slot>(result, _cacheItemlist, count, blacklist);
      }
    }

    /// <summary>
    /// After this Get must not be called, since the cache and filter are null.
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
