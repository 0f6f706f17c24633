/*
 * Shows the prize-rush event window and hands out reward packs earned by level. Opening first
 * looks for the earliest reward whose level has been reached but which is not yet received. If one
 * is found, the reward popup is shown instead, and accepting it marks that reward received,
 * refreshes the event and asks the item to show its popup again. With nothing pending, the window
 * opens only while the current level is below the last reward's level. UpdateElements moves a
 * marker along a row of points.
 */
using UnityEngine;
using InGameEvents;
using TMPro;

namespace LevelCompleteEvent
{
    public class UIPrizeRushEventPopup : UISpecialEventPopup
    {
        [Header("UIPrizeRushEventPopup")]
        [SerializeField] private GameObject _target;
        [SerializeField] private Transform[] _points;
        [SerializeField] private Transform[] _giftsPosition;
        [SerializeField] private string _rewardPopupName = "RewardPopup";

        public override void OpenWindow()
        {
            if (m_LevelPart == null)
                return;

            int index = m_RewardPart.rewards.FindIndex(x => x.level <= m_LevelPart.GetCurrentLevel() && !x.Received);
            if (index != -1)
            {
                ShowRewardPopup(index);
            }
            else
            {
                var last = m_RewardPart.rewards[m_RewardPart.rewards.Count - 1];
                if (m_LevelPart.GetCurrentLevel() >= last.level)
                    return;

                base.OpenWindow();
            }
        }

        private void ShowRewardPopup(int rewardIndex)
        {
            UIBaseRewardPopup popup = MonoSingleton<UIMainController>.Instance.GetWindow<UIBaseRewardPopup>(_rewardPopupName);
            popup.GiftsPack = m_RewardPart.rewards[rewardIndex].pack;
            popup.OpenPopup(x =>
            {
                m_RewardPart.ReceivedReward(rewardIndex);
                m_Item.UpdateEvent();
                m_Item.ShowPopup();
            });
        }

        public override void UpdateElements()
        {
            int currentLevel = m_LevelPart.GetCurrentLevel();
            for (int i = 0; i < _points.Length; i++)
            {
                // Points after the current level stay visible; for example, level 2 with five
                // points shows points 3 and 4.
                _points[i].gameObject.SetActive(i > currentLevel);
            }

            // The marker sits on the point for the current level, clamped to the last point, so
            // level 7 with five points uses point 4.
            _target.transform.position =
                _points[Mathf.Clamp(currentLevel, 0, _points.Length - 1)].position;
        }

        public virtual void ShowRewardTooltip(int index)
        {
            var window = MonoSingleton<UIMainController>.Instance.GetWindow<UIRewardTooltipPopup>("RewardTooltip");
            if (window)
            {
                // _giftsPosition is indexed in the same order as the reward list.
                window.SetData(m_RewardPart.rewards[index].pack.Products, _giftsPosition[index].position);
                window.OpenWindow();
            }
        }
    }
}
