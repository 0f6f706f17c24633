/*
 * Special-event popup that shows every streak tier, animates the tier for the current level, and
 * starts the match-3 level through the GameUI window.
 */
using UnityEngine;

namespace Streak
{
    public class UIStreakEventPopup : UISpecialEventPopup
    {
        [Header("UIStreakEventPopup")]
        public UIStreakItem[] items;

        public override void UpdateElements()
        {
            var streak  = m_Item as global::Streak.StreakEventItem;
            // Level 1 maps to tier index 0, so at level 0 the index is -1 and no tier animates;
            // items needs an entry for each child pack.
            var current = streak.CurrentLevel - 1;
            for (var i = 0; i < streak.reward.ChildPacks.Count; i++)
            {
                var item = items[i];
                item.Init(streak.reward.ChildPacks[i]);

                if (i == current)
                {
                    item.StartAnimate();
                }
                else
                {
                    item.StopAnimate();
                }
            }
        }

        public override void OnStartLevel()
        {
            base.OnStartLevel();
            var uiGameWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");
            uiGameWindow.OnStartMatch3ButtonClick();
        }
    }
}
