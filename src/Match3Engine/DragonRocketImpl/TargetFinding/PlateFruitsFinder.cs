/*
 * Targets the cells that plate fruits sit on and skips any plate with no parent slot.
 * Utils.RandomMigrate, given the blacklist, then fills result with up to count of these cells.
 * Result is left untouched when no plates are cached.
 */
using System.Collections.Generic;

namespace Match3Engine.DragonRocketImpl.TargetFinding
{
  public class PlateFruitsFinder : IFinder<Slot>
  {
    private List<Slot> _cacheItemlist;
    private Core.Filtering.CastFilter<PlateFruits, Slot> _itemFilter;

    public PlateFruitsFinder()
    {
      _cacheItemlist = new List<Slot>();

      // The test keeps the projection from reading a missing parent slot.
      _itemFilter = new Core.Filtering.CastFilter<PlateFruits, Slot>(
        (plateFruits) => {
          return plateFruits.parentSlot != null;
        },
        (plateFruits) => {
          return plateFruits.parentSlot.slot;
        }
      );
    }

    #region IFinder<Slot> implementation
    public void Get(ref List<Slot> result, int count, List<Slot> blacklist, FieldAssistant field)
    {
      var list = field.GetCachedItems<PlateFruits>();
      if (list != null && 0 < list.Count)
      {
        _cacheItemlist.Clear();

        _itemFilter.Filtrate(ref _cacheItemlist, list);
        Utils.RandomMigrate<Slot>(result, _cacheItemlist, count, blacklist);
      }
    }

    public void Destroy()
    {
      _cacheItemlist.Clear();
      _cacheItemlist = null;
      _itemFilter = null;
    }
    #endregion
  }
}
