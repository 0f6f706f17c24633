/*
 * Thanksgiving event popup listing one gift per reward, each labelled with its reward level and
 * hidden once received. While any gift is unclaimed the progress bar is shown and the description
 * hidden, and the reverse once all are claimed. Claiming opens the reward popup and marks the
 * reward received only when that popup is accepted.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIThanksgivingDay2019Popup : UISpecialEventPopup
{
    [Serializable]
    public struct UIGift
    {
        public GameObject gameObject;
        public TMP_Text level;
    }

    public UIGift[] gifts;

    [HeaderAttribute("ThanksgivingDay2019")]
    public string rewardPopupName = "RewardPopup";

    public override void UpdateElements()
    {
        base.UpdateElements();
        bool needShowProgress = false;
        // Gifts and the reward part's rewards are matched by index, so each gift needs a reward at
        // the same position.
        for (int i = 0; i < gifts.Length; i++)
        {
            if (m_RewardPart == null)
            {
                gifts[i].gameObject.SetActive(false);
            }
            else
            {
                // Level labels are optional; a gift without one is only shown or hidden.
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
                    needShowProgress = true;
                }
            }
        }

        progressBar.gameObject.SetActive(needShowProgress);
        descriptionText.gameObject.SetActive(!needShowProgress);
    }

    protected override void ReceivReward(int index)
    {
        // Indexes outside the gifts array do nothing, and a declined reward popup leaves the
        // reward unclaimed.
        if (index >= 0 && index < gifts.Length)
        {
            UIBaseRewardPopup windowByName =
                MonoSingleton<UIMainController>.Instance.GetWindow<UIBaseRewardPopup>(rewardPopupName);
            windowByName.GiftsPack = m_RewardPart.rewards[index].pack;
            windowByName.OpenPopup(delegate (PopupCallbackParameters x)
            {
                if (x.CallbackType == PopupCallbackType.Accepted)
                {
                    m_RewardPart.ReceivedReward(index);
                    UpdateElements();
                }
            });
        }
    }

    public void ShowRewardTooltip(int index)
    {
        var window = MonoSingleton<UIMainController>.Instance.GetWindow<UIRewardTooltipPopup>("RewardTooltip");
        if (window)
        {
            window.SetData(m_RewardPart.rewards[index].pack.Products, gifts[index].gameObject.transform.position);
            window.OpenWindow();
        }
    }
}
