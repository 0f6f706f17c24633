/*
 * Overrides GetSlot to return the slot of the first cached ExplodingBox that has a parentSlot. A
 * missing cache or no placed box gives null.
 */
namespace Match3Engine.FUE
{
    using System.Collections.Generic;

    public class FUEFindExplodingBoxAction : FUEFindSlotByTypeAction
    {

        protected override Slot GetSlot()
        {
            List<ExplodingBox> boxes = FieldAssistant.main.GetCachedItems<ExplodingBox>();

            if (boxes != null)
            {
                for (int i = 0; i < boxes.Count; i++)
                {
                    if (boxes[i].parentSlot != null)
                    {
                        return boxes[i].parentSlot.slot;
                    }
                }
            }

            return null;
        }
    }
}
