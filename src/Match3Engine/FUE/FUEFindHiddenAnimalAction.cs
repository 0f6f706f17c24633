/*
 * Overrides GetSlot to pick a placed HiddenAnimalBlockChip in three passes of decreasing priority,
 * returning null when the cache is missing or empty or no block is placed.
 */
namespace Match3Engine.FUE
{
    using Match3Engine.Abilities;
    using System.Collections.Generic;

    public class FUEFindHiddenAnimalAction : FUEFindSlotByTypeAction
    {
        protected override Slot GetSlot()
        {
            List<UnityEngine.MonoBehaviour> hiddens = FieldAssistant.main.GetCachedItems(typeof(HiddenAnimalBlockChip));

            if (hiddens != null && hiddens.Count > 0)
            {
                for (int i = 0; i < hiddens.Count; i++)
                {
                    // The first pass takes a placed block whose Level is 2.
                    if ((hiddens[i] as HiddenAnimalBlockChip).Level == 2 &&
                        (hiddens[i] as HiddenAnimalBlockChip).parentSlot != null)
                    {
                        return (hiddens[i] as HiddenAnimalBlockChip).parentSlot.slot;
                    }
                }

                for (int i = 0; i < hiddens.Count; i++)
                {
                    // The second pass takes a placed block whose Level is 1 and which still has an
                    // animal inside.
                    if ((hiddens[i] as HiddenAnimalBlockChip).Level == 1 &&
                        (hiddens[i] as HiddenAnimalBlockChip).IsAnimalInside &&
                        (hiddens[i] as HiddenAnimalBlockChip).parentSlot != null)
                    {
                        return (hiddens[i] as HiddenAnimalBlockChip).parentSlot.slot;
                    }
                }

                // The last pass takes any placed block, so a placed block is found whenever one
                // exists.
                for (int i = 0; i < hiddens.Count; i++)
                {
                    if ((hiddens[i] as HiddenAnimalBlockChip).parentSlot != null)
                    {
                        return (hiddens[i] as HiddenAnimalBlockChip).parentSlot.slot;
                    }
                }

            }

            return null;
        }
    }
}
