namespace Match3Engine.FUE
{
    using System.Collections.Generic;

    public class FUEFindColorBall : FUEFindSlotByTypeAction
    {
        /// <summary>
        /// Skips cached color balls that have no parentSlot or whose parent has no slot.
        /// </summary>
        protected override Slot GetSlot()
        {
            List<ColorBall> colorBalls = FieldAssistant.main.GetCachedItems<ColorBall>();

            if (colorBalls != null)
            {
                for (int i = 0; i < colorBalls.Count; i++)
                {
                    if (colorBalls[i].parentSlot != null && colorBalls[i].parentSlot.slot != null)
                    {
                        return colorBalls[i].parentSlot.slot;
                    }
                }
            }

            return null;
        }
    }
}
