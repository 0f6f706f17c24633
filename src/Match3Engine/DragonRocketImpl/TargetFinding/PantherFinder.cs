/*
 * For each panther, targets the neighbouring cell in the Direction held by the PantherPathAbility
 * on its current cell. Those cells go to Utils.RandomMigrate, which fills up to count entries of
 * result. When no panthers are cached, result is left unchanged.
 */
using System.Collections.Generic;

namespace Match3Engine.DragonRocketImpl.TargetFinding
{
  public class PantherFinder : IFinder<Slot>
  {
    private List<Slot> _cacheItemlist;

    public PantherFinder()
    {
      _cacheItemlist = new List<Slot>();
    }

    #region IFinder<Slot> implementation
    public void Get(ref List<Slot> result, int count, List<Slot> blacklist, FieldAssistant field)
    {
      var list = field.GetCachedItems<Panther>();
      if (list != null && 0 < list.Count)
      {
        _cacheItemlist.Clear();

        Panther raw;
        Side side;

        for (int i = 0; i < list.Count; i++)
        {
          raw = list[i];

          // The parent slot is dereferenced without a check, so every cached panther must be on a
          // cell here.
          var ability = raw.parentSlot.slot.GetAbility<Abilities.PantherPathAbility>();
          side = ability.Direction;
          // A Direction of Side.Null means no move is pending, so that panther gives no target.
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
