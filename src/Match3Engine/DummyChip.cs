/*
 * A placeholder chip that hides itself once it has been focused.
 */
namespace Match3Engine
{
    public class DummyChip : Chip
    {
        protected override void DoFocused()
        {
            base.DoFocused();
            HideChip();
        }
    }
}
