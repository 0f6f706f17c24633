/*
 * Overrides GetSlot with a pass that calls GetBlock on every slot in FieldAssistant.main.allSlots
 * and then returns null.
 */
namespace Match3Engine.FUE
{
    using Match3Engine.Abilities;

    public class FUEFindAutoFeederAction : FUEFindSlotByTypeAction
    {
        protected override Slot GetSlot()
        {
            for (int i = 0; i < FieldAssistant.main.allSlots.Count;i++)
            {
                Slot slot = FieldAssistant.main.allSlots[i];

                slot.GetBlock();
            }

            return null;
        }
    }
}
