/*
 * Points the tutorial step at the grid slot of the first cached SoapBubbleAbility whose X and Y
 * map to a slot through FieldAssistant.GetSlot.
 */
using Match3Engine.Abilities;
using UnityEngine;

namespace Match3Engine.FUE
{
    public class FUEFindSoapBubble : FUEFindSlotByTypeAction
    {
        protected override Slot GetSlot()
        {
            var soapbubbles = FieldAssistant.main.GetCachedItems<SoapBubbleAbility>();
            
            if (soapbubbles != null)
            {
                for (int i = 0; i < soapbubbles.Count; i++)
                {
                    // Coordinates with no slot are skipped; the same lookup runs again to produce
                    // the return value.
                    if (FieldAssistant.main.GetSlot(soapbubbles[i].X, soapbubbles[i].Y) != null)
                        return FieldAssistant.main.GetSlot(soapbubbles[i].X, soapbubbles[i].Y);
                }
            }

            return null;
        }
    }
}
