/*
 * Overrides GetSlot to return the slot of the first cached CoinContent whose parent has a slot, or
 * null when there is none.
 */
namespace Match3Engine.FUE
{
    using System.Collections.Generic;
    using UnityEngine;

    public class FUEFindCoinAction : FUEFindSlotByTypeAction
    {
        protected override Slot GetSlot()
        {
            List<CoinContent> coins = FieldAssistant.main.GetCachedItems<CoinContent>();
            if (coins != null)
            {
                for (int i = 0; i < coins.Count; i++)
                {
                    // A coin's slot is reached through its parent's GetSlot rather than through a
                    // parentSlot field.
                    if (coins[i].GetParent().GetSlot() != null)
                    {
                        return coins[i].GetParent().GetSlot();
                    }
                }
            }

            return null;
        }
    }
}
