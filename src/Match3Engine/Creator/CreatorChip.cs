/*
 * When destroyed, it marks its cell in the editor field's chip grid as empty by writing -1.
 */
namespace Match3Engine.Creator
{   
    public class CreatorChip : CreatorItem
    {
        protected override void OnDestroy()
        {
        CreatorFieldAssistant.main.field.chips[Slot.Slot.x, Slot.Slot.y] = -1;
        }

    }
}
