/*
 * Chooses slots of hidden-animal block chips by priority. Get scans all chips on the field rather
 * than a cached list. It prefers chips at Level 1 with an animal inside, then chips at Level 2,
 * and otherwise takes every chip of this type. The chosen chips are filtered to those with a live
 * parent slot, and their slots go to RandomMigrate on the result with count and blacklist.
 */
using Match3Engine.Abilities;
using Match3Engine.Core.Filtering;
using System.Collections.Generic;

namespace Match3Engine.DragonRocketImpl.TargetFinding
{
    public class HiddenAnimalFinder : IFinder<Slot>
    {
        private List<Slot> _cacheItemlist;
        private CastFilter<HiddenAnimalBlockChip, Slot> _hiddenAnimalBlockChipFilter;

        public HiddenAnimalFinder()
        {
            _cacheItemlist = new List<Slot>();
            // The bool test on parentSlot uses Unity's object test, so a parent slot that has been
            // destroyed fails here too.
            _hiddenAnimalBlockChipFilter = new CastFilter<HiddenAnimalBlockChip, Slot>(hiddenAnimalBlockChip => hiddenAnimalBlockChip != null && hiddenAnimalBlockChip.parentSlot && hiddenAnimalBlockChip.parentSlot.slot != null, hiddenAnimalBlockChip => hiddenAnimalBlockChip.parentSlot.slot);
        }
        
        public void Get(ref List<Slot> result, int count, List<Slot> blacklist, FieldAssistant field)
        {
            // Testing with is before casting with as means every entry in the converted list is a
            // non-null chip of this type.
            var itemList = field.allChips.FindAll(x => x is HiddenAnimalBlockChip).ConvertAll(x => x as HiddenAnimalBlockChip);
            var items = itemList.FindAll(x => x.IsAnimalInside && x.Level == 1);

            if (items.Count > 0)
            {
                itemList = items;
            }
            else
            {
                // For example, chips at Level 1 without an animal and at Level 3 match neither
                // tier, so all of them stay candidates.
                items = itemList.FindAll(x => x.Level == 2);
                if (items.Count > 0)
                {
                    itemList = items;
                }                
            }

            if (itemList != null && 0 < itemList.Count)
            {
                _cacheItemlist.Clear();
                _hiddenAnimalBlockChipFilter.Filtrate(ref _cacheItemlist, itemList);
                result.RandomMigrate(_cacheItemlist, count, blacklist);
            }
        }

        public void Destroy()
        {
            _cacheItemlist.Clear();
            _cacheItemlist = null;
            _hiddenAnimalBlockChipFilter = null;
        }
    }
}
