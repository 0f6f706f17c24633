/*
 * Uses the same priority scheme for HiddenAnimalNYBlockChip. Get collects every such chip from the
 * field's full chip list. It narrows the list to Level 1 chips with an animal inside, or to Level
 * 2 chips if there are none, and otherwise keeps all of them. Chips with a live parent slot then
 * give their slots to RandomMigrate on the result.
 */
using Match3Engine.Abilities;
using Match3Engine.Core.Filtering;
using System.Collections.Generic;

namespace Match3Engine.DragonRocketImpl.TargetFinding
{
    public class HiddenAnimalNYFinder : IFinder<Slot>
    {
        private List<Slot> _cacheItemlist;
        private CastFilter<HiddenAnimalNYBlockChip, Slot> _hiddenAnimalNYBlockChipFilter;

        public HiddenAnimalNYFinder()
        {
            _cacheItemlist = new List<Slot>();
            // The bool test on parentSlot uses Unity's object test, so a parent slot that has been
            // destroyed fails here too.
            _hiddenAnimalNYBlockChipFilter = new CastFilter<HiddenAnimalNYBlockChip, Slot>(hiddenAnimalNYBlockChip => hiddenAnimalNYBlockChip != null && hiddenAnimalNYBlockChip.parentSlot && hiddenAnimalNYBlockChip.parentSlot.slot != null, hiddenAnimalBlockChip => hiddenAnimalBlockChip.parentSlot.slot);
        }
        
        public void Get(ref List<Slot> result, int count, List<Slot> blacklist, FieldAssistant field)
        {
            var itemList = field.allChips.FindAll(x => x is HiddenAnimalNYBlockChip).ConvertAll(x => x as HiddenAnimalNYBlockChip);
            // A Level 1 chip counts only while IsAnimalInside is true; one without an animal falls
            // through to the Level 2 check.
            var items = itemList.FindAll(x => x.IsAnimalInside && x.Level == 1);

            if (items.Count > 0)
            {
                itemList = items;
            }
            else
            {
                items = itemList.FindAll(x => x.Level == 2);
                if (items.Count > 0)
                {
                    itemList = items;
                }                
            }

            // If neither tier matched, itemList still holds every chip of this type, so Level
            // alone excludes none of them in that case.
            if (itemList != null && 0 < itemList.Count)
            {
                _cacheItemlist.Clear();
                _hiddenAnimalNYBlockChipFilter.Filtrate(ref _cacheItemlist, itemList);
                result.RandomMigrate(_cacheItemlist, count, blacklist);
            }
        }

        public void Destroy()
        {
            _cacheItemlist.Clear();
            _cacheItemlist = null;
            _hiddenAnimalNYBlockChipFilter = null;
        }
    }
}
