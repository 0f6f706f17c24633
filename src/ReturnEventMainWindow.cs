/*
 * Event window that lays out one cloned reward view per reward of the event's RewardPart. Each
 * view is marked as received, claimable or locked from the number of days since the event started.
 * Views are built once, on init, and kept in createdItems in reward order, which OnLanguageSwitch
 * relies on to relabel them. Claiming a view records that reward as received on the part.
 */
using InGameEvents;
using Notifications;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ReturnEventMainWindow : UISpecialEventPopup, ILocalize
{
    [Header("ReturnEventWindow")]
    public GameObject rewardsRoot;
    public UIRewardView rewardView;
    public NotificationsLocalizationPair dayLocalization;

    protected RewardPart rewardPart;
    protected List<UIRewardView> createdItems;
    public bool startFromZero = true;

    protected override void OnInit(CompositeEventItem specialEvent)
    {
        base.OnInit(specialEvent);
        GenerateRewards();
    }

    protected virtual void GenerateRewards()
    {
        // This guard makes generation happen at most once, even if OnInit runs again.
        if (createdItems != null)
            return;

        createdItems = new List<UIRewardView>();
        rewardPart = Item.GetPart<RewardPart>();

        int index = 0;
        for (int i = 0; i < rewardPart.rewards.Count; i++)
        {
            var rewardPack = rewardPart.rewards[i];
            var reward = rewardsRoot.transform.InstantiateClone<UIRewardView>(rewardView, rewardsRoot.transform, Sibling.SetAsLastSibling);

            Shop.Status status;
            // A received reward stays bought whatever the day; otherwise a reward unlocks once the
            // current event day reaches its level.
            if (rewardPart.IsRewardReceived(i))
            {
                status = Shop.Status.bought;
            }
            else
            {
                status = GetCurrentEventDay() >= rewardPack.level
                    ? Shop.Status.unlocked
                    : Shop.Status.locked;
            }

            // Only the reward whose level equals today's day is highlighted.
            var isMainDay = GetCurrentEventDay() == rewardPack.level;

            var day = rewardPack.level;
            // With startFromZero, level 0 is labelled as day 1.
            if (startFromZero)
                day++;

            // Copied so that each callback keeps its own index instead of the shared loop
            // variable's final value.
            var rewardIndex = i;
            // Single-product packs always pass 0 as the reward number. Multi-product packs get 0,
            // 1, 2 and so on in order, which the view uses to pick gift sprites.
            if (rewardPack.pack.Products.Count <= 1)
            {
                reward.SetData(
                    string.Format(dayLocalization.GetLocalized(), day),
                    rewardPack.pack,
                    status, 0,
                    isMainDay,
                () => OnGetReward(rewardIndex));
            }
            else
            {
                int tempIndex = index;
                reward.SetData(
                    string.Format(dayLocalization.GetLocalized(), day),
                    rewardPack.pack,
                    status, tempIndex,
                    isMainDay,
                () => OnGetReward(rewardIndex));
                index++;
            }

            createdItems.Add(reward);
        }
        // The template is hidden once all clones exist.
        rewardView.gameObject.SetActive(false);
    }

    protected virtual void OnGetReward(int index)
    {
        rewardPart.ReceivedReward(index);
    }

    public int GetCurrentEventDay()
    {
        // Without a reliable server time, and outside test settings, the day is 0, so rewards
        // above level 0 stay locked.
        var isServerTimeAvailable = MonoSingleton<GameController>.Instance.GameSettings.IsTest ||
            ReliableTimeUtility.CheckRelevantTime(MonoSingleton<GameController>.Instance.GameSettings.serverRelevantTimeForRewardDays);

        if (!isServerTimeAvailable)
            return 0;

        DateTime startDate = DateTimeUtils.UnixTimeToDateTime(Item.StartDate);
        // The start is snapped to 00:00:01 of its day so that days count calendar boundaries. For
        // example, a start at 15:00 with now at 10:00 the next day gives 1 day, not 0.
        startDate = new DateTime(startDate.Year, startDate.Month, startDate.Day, 0, 0, 1);
        var todayTime = DateTime.UtcNow - startDate;
        return todayTime.Days;
    }

    public void OnLanguageSwitch()
    {
        if (rewardPart == null)
            return;

        for (int i = 0; i < rewardPart.rewards.Count; i++)
        {
            int day = rewardPart.rewards[i].level;
            if (startFromZero)
                day++;

            createdItems[i].UpdateTexts(string.Format(dayLocalization.GetLocalized(), day));
        }
    }

    public override void OpenWindow()
    {
        if (!m_Item.IsAvailable())
            return;

        base.OpenWindow();
    }
}
