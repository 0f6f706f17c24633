/*
 * Targets berry cells in the colours of lawnmowers that have not fired yet and sit on a cell,
 * handing the search for each colour to a BerriFinder. Candidates from all lawnmowers gather in
 * one cache before a random pick fills result.
 */
using System.Collections.Generic;

namespace Match3Engine.DragonRocketImpl.TargetFinding
{
  public class LawnmowerFinder : IFinder<Slot>
  {
    private List<Slot> _cacheSlotlist;
    private List<Lawnmower> _cacheItemlist;
    private Core.Filtering.Filter<Lawnmower> _itemFilter;

    public LawnmowerFinder()
    {
      _cacheSlotlist = new List<Slot>();
      _cacheItemlist = new List<Lawnmower>();

      _itemFilter = new Core.Filtering.Filter<Lawnmower>(
        (lawnmower) => {
          return !lawnmower.Activated && lawnmower.parentSlot != null;
        }
      );
    }

    #region IFinder<Slot> implementation
    public void Get(ref List<Slot> result, int count, List<Slot> blacklist, FieldAssistant field)
    {
      var list = field.GetCachedItems<Lawnmower>();
      if (list != null && 0 < list.Count)
      {
        _cacheSlotlist.Clear();
        _cacheItemlist.Clear();

        _itemFilter.Filtrate(ref _cacheItemlist, list);

        Lawnmower lawnmower;
        IFinder<Slot> finder;
        bool check = false;

        // Each lawnmower asks only for the remainder, and the loop stops once enough are gathered:
        // with count 4, a first colour that yields 3 leaves a request for 1.
        for (int i = 0; i < _cacheItemlist.Count && check == false; i++)
        {
          lawnmower = _cacheItemlist[i];
          // A fresh finder is built for each lawnmower, keyed by its TargetColor.
          finder = new BerriFinder(lawnmower.TargetColor);
          finder.Get(ref _cacheSlotlist, count - _cacheSlotlist.Count, blacklist, field);
          check = count <= _cacheSlotlist.Count;
        }
        
        Utils.RandomMigrate<Slot>(result, _cacheSlotlist, count, blacklist);
      }
    }

    public void Destroy()
    {
      _cacheSlotlist.Clear();
      _cacheItemlist.Clear();

      _cacheSlotlist = null;
      _cacheItemlist = null;

      _itemFilter = null;
    }
    #endregion
  }
}
