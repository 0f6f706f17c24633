/*
 * Targets the cells that hold soap bubble abilities. For each cached ability that has a root, it
 * looks up the field cell at the ability's X and Y. Utils.RandomMigrate then fills result with up
 * to count of these cells.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine.DragonRocketImpl.TargetFinding
{
  public class SoapBubbleFinder : IFinder<Slot>
  {
    private List<Slot> _cacheItemlist;

    public SoapBubbleFinder()
    {
      _cacheItemlist = new List<Slot>();
    }

    #region IFinder<Slot> implementation
    public void Get(ref List<Slot> result, int count, List<Slot> blacklist, FieldAssistant field)
    {
      var list = field.GetCachedItems<Abilities.SoapBubbleAbility>();
      if (list != null && 0 < list.Count)
      {
        _cacheItemlist.Clear();

        Abilities.SoapBubbleAbility raw;

        for (int i = 0; i < list.Count; i++)
        {
          raw = list[i];

          // Only the ability's coordinates choose the cell; the root is checked only for presence.
          if(raw.GetRoot() != null)
          {
            _cacheItemlist.Add(field.GetSlot(raw.X, raw.Y));
          }
        }

        Utils.RandomMigrate<Slot>(result, _cacheItemlist, count, blacklist);
      }
    }

    public void Destroy()
    {
      _cacheItemlist.Clear();
      _cacheItemlist = null;
    }
    #endregion
  }
}
