/*
 * Special event popup with one gift slot per reward. A due reward opens the popup named
 * rewardPopupName with its pack. Only an accepted result marks the reward received and refreshes
 * the view. UpdateElements hides received gifts and shows the progress bar while any remain, or
 * the description once none do. It also feeds any extra progress bars the same level data. Opening
 * sends a special-event-open analytics event.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class UILevelsEventPopup : UISpecialEventPopup
{
    public UIGift[] gifts;
    [Header("UILevelsEventPopup")]
    public string rewardPopupName = "RewardPopup";
    public List<UIProgress> additionalProgressBar;

    [System.Serializable]
    public struct UIGift
    {
        public GameObject gameObject;
        public TMP_Text level;
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
        SendAnalytics();
    }

    protected override void ReceivReward(int index)
    {
        // Indexes outside the gift array are ignored, even if the reward part has an entry for
        // them.
        if (index >= 0 && index < gifts.Length)
        {
            var window = MonoSingleton<UIMainController>.Instance.GetWindow<UIBaseRewardPopup>(rewardPopupName);
            window.GiftsPack = m_RewardPart.rewards[index].pack;

            window.OpenPopup(x =>
            {
                if (x.CallbackType == PopupCallbackType.Accepted)
                {
                    m_RewardPart.ReceivedReward(index);

                    // Refreshing after the reward is marked received lets UpdateElements move on
                    // to the next due reward, if there is one.
                    UpdateElements();
                }
            }, false);
        }
    }

    public override void UpdateElements()
    {
        base.UpdateElements();

        bool showProgress = false;
        for (int i = 0; i < gifts.Length; ++i)
        {
            if (m_RewardPart == null)
            {
                gifts[i].gameObject.SetActive(false);
                continue;
            }

            if (gifts[i].level)
            {
                gifts[i].level.text = m_RewardPart.rewards[i].level.ToString();
            }

            if (m_RewardPart.rewards[i].Received)
            {
                gifts[i].gameObject.SetActive(false);
            }
            else
            {
                gifts[i].gameObject.SetActive(true);
                showProgress = true;
            }
        }
        progressBar.gameObject.SetActive(showProgress);
        if (descriptionText != null)
        {
            descriptionText.gameObject.SetActive(!showProgress);
        }
        if (additionalProgressBar != null && additionalProgressBar.Count > 0)
        {
            // Computed the same way as in the base UpdateElements: the level GetMatch3Level
            // returns, minus one. For example, a returned 5 gives 4.
            var matchLevel = MonoSingleton<GameController>.Instance.GetMatch3Level(m_LevelPart.match3Data.key, m_LevelPart.match3Data.type) - 1;
            for (int i = 0; i < additionalProgressBar.Count; ++i)
            {
                additionalProgressBar[i].SetData(m_LevelPart.match3Data.level, matchLevel, m_LevelPart.Progress);
            }
        }
    }

    public virtual void ShowRewardTooltip(int index)
    {
        var tooltip = MonoSingleton<UIMainController>.Instance.GetWindow<UIRewardTooltipPopup>("RewardTooltip");
        if (tooltip)
        {
            tooltip.SetData(m_RewardPart.rewards[index].pack.Products, gifts[index].gameObject.transform.position);
            tooltip.OpenWindow();
        }
    }

    protected virtual void SendAnalytics()
    {
        MonoSingleton<AnalyticsController>.Instance.Call<ISpecialEventHandler>(x =>
        {
            // isAuto is 0 when the popup opened automatically and 1 otherwise. eventLevelId is the
            // level part's progress, which the base OpenWindow has already updated through
            // UpdateElements.
            x.SpecialEventOpen(new DTOSpecialEventOpen((InGameEvents.SpecialEventItem)(object)m_Item) { isAuto = IsAutoOpen ? 0 : 1, eventLevelId = m_Item.GetPart<LevelEventPart>().Progress });
        });
    }

}
