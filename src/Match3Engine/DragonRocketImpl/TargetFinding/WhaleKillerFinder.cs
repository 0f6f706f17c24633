/*
 * Finds WaterNomadChip targets for the dragon rocket and skips chips whose stage is 0. Each
 * remaining chip is mapped to its slot, and the slots are passed to Utils.RandomMigrate with
 * result, count and blacklist.
 */
using Match3Engine.Core.Filtering;
using System.Collections.Generic;

namespace Match3Engine.DragonRocketImpl.TargetFinding
{
    public class WhaleKillerFinder : IFinder<Slot>
    {

        private List<Slot> _cacheItemlist;
        private CastFilter<WaterNomadChip, Slot> _itemTargetFilter;

        public WhaleKillerFinder()
        {
            _cacheItemlist = new List<Slot>();
            _itemTargetFilter = new CastFilter<WaterNomadChip, Slot>(whalekiller => whalekiller.parentSlot != null && whalekiller.parentSlot.slot != null, whalekiller => whalekiller.parentSlot.slot);
        }

        public void Get(ref List<Slot> result, int count, List<Slot> blacklist, FieldAssistant field)
        {
            List<WaterNomadChip> items = field.GetCachedItems<WaterNomadChip>();
            if (items != null)
            {
                for(int i=0;i<items.Count;i++)
                {
                    if(items[i].GetStage() == 0)
                    {
                        // Stage 0 entries are removed from the list returned by GetCachedItems
                        // itself, and i steps back so the element shifted into this index is
                        // checked too; for [stage 0, stage 2], the first entry is removed, i
                        // returns to 0 and the stage 2 chip is kept.
                        items.Remove(items[i]);
                        i--;
                    }
                }
            }

            if (items != null && items.Count > 0)
            {
                _cacheItemlist.Clear();
                _itemTargetFilter.Filtrate(ref _cacheItemlist, items);
                Match3Engine.Utils.RandomMigrate(result, _cacheItemlist, count, blacklist);
            }
        }

        public void Destroy()
        {
            _cacheItemlist.Clear();
            _cacheItemlist = null;
            _itemTargetFilter = null;
        }
    }
}
