/*
 * When destroyed, it clears its cell's entry in the editor chip grid to -1 and resets the owning
 * slot's exploidType to 0.
 */
using Match3Engine;
using Match3Engine.Creator;

namespace Match3Engine.Creator
{

    public class CreatorChipBomb : CreatorItem
    {       

        protected override void OnDestroy()
        {
            CreatorFieldAssistant.main.field.chips[Slot.Slot.x, Slot.Slot.y] = -1;
            Slot.exploidType = 0;
        }
    }
}
