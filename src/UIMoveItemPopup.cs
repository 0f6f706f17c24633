/*
 * Levels event popup that shows how many levels remain until the next reward and lets the player
 * claim rewards through a separate reward popup. Init copies each reward's level into
 * rewardLevels, which SetCloudText reads through GetNearestReward. The HUD is hidden while the
 * popup is open. A claimed reward is marked received only after the reward popup is accepted, and
 * then the gifts are refreshed.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class UIMoveItemPopup : UISpecialEventPopup
{
    private const string CLOUD_KEY = "Thanksgiving2019.LevelsLeft";

    public UIGift[] gifts;

    [HeaderAttribute("UILevelsEventPopup")]
    public string rewardPopupName = "RewardPopup";

    public TextMeshProUGUI levelNumberText;

    public TextMeshProUGUI otherText;

    public Transform[] tooltipPosition;

    public UnityAction OnRewardReceived;

    private int[] rewardLevels;

    public override void Init(InGameEvents.CompositeEventItem specialEvent)
    {
        base.Init(specialEvent);
        OnRewardReceived += OnRewardReceivedAction;
        // rewardLevels follows the reward part's order, with one entry per reward.
        rewardLevels = new int[m_RewardPart.rewards.Count];
        for (int index = 0; index < rewardLevels.Length; index++)
        {
            rewardLevels[index] = m_RewardPart.rewards[index].level;
        }
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
        HideHUD();
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
        ShowHUD();
    }

    protected override void ReceivReward(int index)
    {
        // Indexes outside the gifts array are ignored. OnRewardReceived fires before the reward
        // popup opens, whether or not that popup is later accepted.
        if (index >= 0 && index < gifts.Length)
        {
            EventHelper.SafeCall(OnRewardReceived);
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

    public override void UpdateElements()
    {
        base.UpdateElements();
        int currentLevel = MonoSingleton<GameController>.Instance.GetMatch3Level(m_LevelPart.match3Data.key,
                               m_LevelPart.match3Data.type) - 1;
        bool needShowProgress = false;
        // A gift is hidden when there is no reward part or its reward is received; the progress
        // bar stays visible while any gift is unclaimed.
        for (int i = 0; i < gifts.Length; i++)
        {
            if (m_RewardPart == null)
            {
                gifts[i].gameObject.SetActive(false);
            }
            else if (m_RewardPart.rewards[i].Received)
            {
                gifts[i].gameObject.SetActive(false);
            }
            else
            {
                gifts[i].gameObject.SetActive(true);
                needShowProgress = true;
            }
        }

        SetCloudText(currentLevel);
        progressBar.gameObject.SetActive(needShowProgress);
    }

    private void SetCloudText(int currentLevel)
    {
        // Shows the levels left: with reward levels 5 and 10 and currentLevel 7 it shows 3; past
        // the last reward level GetNearestReward gives 0, so the number shown is negative.
        levelNumberText.text = (GetNearestReward(currentLevel) - currentLevel).ToString();
    }

    private int GetNearestReward(int currentLevel)
    {
        // Returns the first reward level above currentLevel in list order, which is the nearest
        // one only when rewards are sorted ascending; returns 0 when no level is above.
        for (int i = 0; i < rewardLevels.Length; i++)
        {
            if (currentLevel < rewardLevels[i])
            {
                return rewardLevels[i];
            }
        }

        return 0;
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

    [Serializable]
    public struct UIGift
    {
        public GameObject gameObject;
        public TMP_Text level;
    }

    private void OnRewardReceivedAction()
    {
    }
}
