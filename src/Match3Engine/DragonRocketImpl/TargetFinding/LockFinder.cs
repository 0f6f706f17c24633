/*
 * Targets the cells held by locks, using each lock's own slot reference rather than a parent slot
 * and skipping locks whose slot is null. Utils.RandomMigrate then fills result with up to count of
 * these cells.
 */
using System.Collections.Generic;

namespace Match3Engine.DragonRocketImpl.TargetFinding
{
  public class LockFinder : IFinder<Slot>
  {
    private List<Slot> _cacheItemlist;
    private Core.Filtering.CastFilter<Lock, Slot> _itemTargetFilter;

    public LockFinder()
    {
      _cacheItemlist = new List<Slot>();

      _itemTargetFilter = new Core.Filtering.CastFilter<Lock, Slot>(
        (locker) => {
          return locker.slot != null;
        },
        (locker) => {
          return locker.slot;
        }
      );
    }

    #region IFinder<Slot> implementation
    public void Get(ref List<Slot> result, int count, List<Slot> blacklist, FieldAssistant field)
    {
      var list = field.GetCachedItems<Lock>();
      if (list != null && 0 < list.Count)
      {
        _cacheItemlist.Clear();

        _itemTargetFilter.Filtrate(ref _cacheItemlist, list);
        Utils.RandomMigrate<Slot>(result, _cacheItemlist, count, blacklist);
      }
    }

    /// <summary>
    /// After this the cache and filter are null, so Get must not be called again.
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
