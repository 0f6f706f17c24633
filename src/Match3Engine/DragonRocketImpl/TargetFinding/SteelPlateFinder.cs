/*
 * Targets the cells that steel plates are attached to, through each plate's own slot reference,
 * and skips plates whose slot is null. Utils.RandomMigrate then fills result with up to count of
 * these cells.
 */
using System.Collections.Generic;

namespace Match3Engine.DragonRocketImpl.TargetFinding
{
  public class SteelPlateFinder : IFinder<Slot>
  {
    private List<Slot> _cacheItemlist;
    private Core.Filtering.CastFilter<SteelPlate, Slot> _itemTargetFilter;

    public SteelPlateFinder()
    {
      _cacheItemlist = new List<Slot>();

      _itemTargetFilter = new Core.Filtering.CastFilter<SteelPlate, Slot>(
        (plate) => {
          return plate.slot != null;
        },
        (plate) => {
          return plate.slot;
        }
      );
    }

    #region IFinder<Slot> implementation
    public void Get(ref List<Slot> result, int count, List<Slot> blacklist, FieldAssistant field)
    {
      var list = field.GetCachedItems<SteelPlate>();
      // With no cached plates, result keeps its contents and the cache is not cleared.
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
