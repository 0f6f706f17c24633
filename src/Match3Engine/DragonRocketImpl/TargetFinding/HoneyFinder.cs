/*
 * Targets slots that hold honey. For each cached HoneyAbility whose GetRoot() is non-null, the
 * slot at its X and Y is looked up on the field and collected. RandomMigrate on the result then
 * draws from those slots using count and the blacklist.
 */
using Match3Engine.Abilities;
using System.Collections.Generic;

namespace Match3Engine.DragonRocketImpl.TargetFinding
{
    public class HoneyFinder : IFinder<Slot>
    {
        private List<Slot> _cacheItemlist;

        public HoneyFinder()
        {
            _cacheItemlist = new List<Slot>();
        }
        
        public void Get(ref List<Slot> result, int count, List<Slot> blacklist, FieldAssistant field)
        {
            var itemList = field.GetCachedItems<HoneyAbility>();
            if (itemList != null && 0 < itemList.Count)
            {
                _cacheItemlist.Clear();
                {
                    HoneyAbility honeyAbility;
                    for (int i = 0; i < itemList.Count; i++)
                    {
                        honeyAbility = itemList[i];
                        if (honeyAbility.GetRoot() != null)
                            _cacheItemlist.Add(field.GetSlot(honeyAbility.X, honeyAbility.Y));
                    }
                }
                result.RandomMigrate(_cacheItemlist, count, blacklist);
            }
        }

        public void Destroy()
        {
            _cacheItemlist.Clear();
            _cacheItemlist = null;
        }
    }
}
