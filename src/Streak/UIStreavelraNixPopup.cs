/*
 * Popup shown before a streak level starts: Init fills one item per tier, and OpenWindow shows
 * only the tier for the current level.
 */
namespace Streak
{
    public class UIStreavelraNixPopup : UIEventWindow
    {
        public UIStreakItem[] items;

        public override void Init(InGameEvents.CompositeEventItem item)
        {
            base.Init(item);
            var streak  = Item as StreakEventItem;
            for (var i = 0; i < streak.reward.ChildPacks.Count; i++)
            {
                items[i].Init(streak.reward.ChildPacks[i]);
            }
        }

        public override void OpenWindow()
        {
            base.OpenWindow();
            var streak  = Item as StreakEventItem;
            // SetExtraBoosters opens this only when CurrentLevel is above 0, so the index here is
            // at least 0.
            var current = streak.CurrentLevel - 1;
            for (var i = 0; i < streak.reward.ChildPacks.Count; i++)
            {
                items[i].gameObject.SetActive(i == current);
            }
        }
    }
}
