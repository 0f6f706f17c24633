namespace Match3Engine.FUE
{
    using System.Collections.Generic;

    public class FUEFindColorBall : FUEFindSlotByTypeAction
    {
        /// <summary>
        /// Expects every cached color ball to have a parentSlot; only a missing slot on that parent
        /// is skipped.
        /// </summary>
        protected override Slot GetSlot()
        {
            List<ColorBall> colorBalls = FieldAssistant.main.GetCachedItems<ColorBall>();

            if (colorBalls != null)
            {
                for (int i = 0; i < colorBalls.Count; i++)
                {
                    if (colorBalls[i].parentSlot.slot != null)
                    {
                        return colorBalls[i].parentSlot.slot;
                    }
                }
            }

            return null;
        }
    }
}
