/*
 * For each kangaroo, targets the neighbouring cell it is set to move into, as read from the
 * KangarooPathAbility on its cell. Utils.RandomMigrate then fills up to count entries of result
 * from these cells. Nothing is added when no kangaroos are cached.
 */
using System.Collections.Generic;

namespace Match3Engine.DragonRocketImpl.TargetFinding
{
  public class KangarooFinder : IFinder<Slot>
  {
    private List<Slot> _cacheItemlist;

    public KangarooFinder()
    {
      _cacheItemlist = new List<Slot>();
    }

    #region IFinder<Slot> implementation
    public void Get(ref List<Slot> result, int count, List<Slot> blacklist, FieldAssistant field)
    {
      var list = field.GetCachedItems<Kangaroo>();
      if (list != null && 0 < list.Count)
      {
        _cacheItemlist.Clear();

        Kangaroo raw;
        Side side;

        for (int i = 0; i < list.Count; i++)
        {
          raw = list[i];

          // The ability is read from the kangaroo's current cell, so every cached kangaroo must be
          // on a cell at this point.
          var ability = raw.parentSlot.slot
            .GetAbility<Abilities.KangarooPathAbility>();
          
          side = ability.Direction;
          
          // Side.Null means no move is pending, so that kangaroo contributes no target.
          if (side != Side.Null)
          {
            _cacheItemlist.Add(raw.parentSlot.slot[side]);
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
