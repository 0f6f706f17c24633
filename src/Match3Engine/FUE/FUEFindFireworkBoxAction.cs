/*
 * Overrides GetSlot to return the slot of the first cached FireworkBox that has a parentSlot. A
 * missing cache or no placed box gives null.
 */
namespace Match3Engine.FUE
{
    public class FUEFindFireworkBoxAction : FUEFindSlotByTypeAction
    {

        protected override Slot GetSlot()
        {
            var fireboxes = FieldAssistant.main.GetCachedItems(typeof(FireworkBox));

            if (fireboxes != null)
            {
                for (int i = 0; i < fireboxes.Count; i++)
                {
                    if ((fireboxes[i] as FireworkBox).parentSlot != null)
                    {
                        return (fireboxes[i] as FireworkBox).parentSlot.slot;
                    }
                }
            }

            return null;
        }
    }
}
