/*
 * Overrides GetSlot to return the slot of the first cached DragonRocket that has a parentSlot. A
 * missing cache or no placed rocket gives null.
 */
namespace Match3Engine.FUE
{
    using System.Collections.Generic;

    public class FUEFindDragonRocketAction : FUEFindSlotByTypeAction
    {
        protected override Slot GetSlot()
        {
            List<UnityEngine.MonoBehaviour> rockets = FieldAssistant.main.GetCachedItems(typeof(DragonRocket));

            if (rockets != null)
            {
                for (int i = 0; i < rockets.Count; i++)
                {
                    // Entries from the untyped cache are cast to DragonRocket before parentSlot is
                    // read.
                    if ((rockets[i] as DragonRocket).parentSlot != null)
                    {
                        return (rockets[i] as DragonRocket).parentSlot.slot;
                    }
                }
            }

            return null;
        }
    }
}
