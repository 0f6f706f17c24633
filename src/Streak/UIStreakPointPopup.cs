/*
 * Popup shown when leaving a streak level. Init fills one item per reward tier, and Exit calls it
 * before opening. OpenWindow shows only the item at index CurrentLevel-1 and can grey it out to
 * show the tier being lost.
 */
using InGameEvents;
using UnityEngine;

namespace Streak
{
    public class UIStreakPointPopup : UIEventWindow
    {
        public UIStreakItem[] items;
        public bool           useGrayscaleAnimation;
        public float          deactivateTime = 1f;
        public float          delayTime      = 1;

        public override void Init(CompositeEventItem item)
        {
            base.Init(item);
            var streak = Item as StreakEventItem;
            for (var i = 0; i < streak.reward.ChildPacks.Count; i++)
            {
                items[i].Init(streak.reward.ChildPacks[i]);
            }
        }

        public override void OpenWindow()
        {
            base.OpenWindow();
            var streak = Item as StreakEventItem;
            // At level 0 the index is -1, so every item is hidden.
            var level  = streak.CurrentLevel - 1;
            for (var i = 0; i < streak.reward.ChildPacks.Count; i++)
            {
                var active = i == level;
                items[i].gameObject.SetActive(active);
                if (active && useGrayscaleAnimation)
                    items[i].Deactivate(deactivateTime, delayTime);
            }
        }
    }
}
