/*
 * Overrides GetSlot to return the slot of the first cached BallonChip that has a parentSlot. A
 * missing cache or no placed balloon gives null.
 */
namespace Match3Engine.FUE
{
    using System.Collections.Generic;

    public class FUEFindBalloonAction : FUEFindSlotByTypeAction
    {
        protected override Slot GetSlot()
        {
            List<UnityEngine.MonoBehaviour> balloons = FieldAssistant.main.GetCachedItems(typeof(BallonChip));

            if (balloons != null)
            {
                for (int i = 0; i < balloons.Count; i++)
                {
                    // The type-based cache holds MonoBehaviour entries, so each one is cast to
                    // BallonChip.
                    if ((balloons[i] as BallonChip).parentSlot != null)
                    {
                        return (balloons[i] as BallonChip).parentSlot.slot;
                    }
                }
            }

            return null;
        }
    }
}
