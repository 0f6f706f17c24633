/*
 * Runs the reward step of the cascade chests event when a match-3 level completes. Init caches the
 * event parts and subscribes OpenWindow to the task logic's level-complete event, so Init must run
 * before any level ends. OnDestroy removes that subscription. ShowRoutine copies task progress
 * into the collect item and shows the chest skin and key for that progress. After the open
 * animation it fills the tier progress bar, waits, and then either plays the chest opening and
 * hands the reward to the reward popup or closes the window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Products;
using ControlledLayout;
using Match3Engine;
using Spine.Unity;

public class CascadeChestsLevelCompletePart : UIEventWindow
{
    [SerializeField]
    protected SkeletonAnimatorGraphic spine;
    [SerializeField]
    protected string[] skinsName;
    [SerializeField]
    protected KeySheetPair rewardText;
    [SerializeField]
    protected string rewardPopupName;
    [SerializeField]
    protected float waitProgressBarTime;
    [SerializeField]
    protected float openChestTime;
    [SerializeField]
    protected UIProgressBar progressBar;
    [SerializeField]
    protected GameObject[] keys;
    
    protected InGameEvents.CollectEventItem m_collectItem;
    protected Match3TaskLogic m_match3TaskLogic;
    protected RewardPart m_RewardPart;
    /// <summary>
    /// Caches the collect item and the task and reward parts, and subscribes to level completion.
    /// The `as` cast leaves m_collectItem null when the event item is not a CollectEventItem.
    /// </summary>
    public override void Init(InGameEvents.CompositeEventItem item)
    {
        base.Init(item);
        m_collectItem = m_Item as InGameEvents.CollectEventItem;
        m_match3TaskLogic = m_Item.GetPart<Match3TaskLogic>();
        m_RewardPart = m_Item.GetPart<RewardPart>();
        m_match3TaskLogic.OnCompleteLevel += OpenWindow;
    }
    public override void OpenWindow()
    {
        // Nothing is shown, and the HUD is left alone, when the reward part reports that it is
        // unavailable.
        if (!m_RewardPart.IsAvailable)
        {
            return;
        }
        base.OpenWindow();
        StartCoroutine(ShowRoutine());
        HUDController.HideHUD();
        HUDController.ShowAlice(true);
    }

    /// <summary>
    /// The button only closes the window when no reward is pending, so an unclaimed chest cannot be
    /// skipped through it.
    /// </summary>
    public void CloseOnButton()
    {
        var reward = CheckReward();
        if (reward < 0) 
        {
            CloseWindow();
        }
    }

    /// <summary>
    /// Progress must be copied first because GetChestNumber, the bar and CheckReward all read
    /// m_collectItem.Progress. The bar waits for the open animation to finish, and the reward check
    /// waits for waitProgressBarTime.
    /// </summary>
    protected IEnumerator ShowRoutine()
    {
        m_collectItem.Progress = m_match3TaskLogic.Progress;
        SetSkin(GetChestNumber());
        yield return new WaitUntil(IsWindowCompletelyOpen);
        SetValueOfProgressBars();
        yield return new WaitForSeconds(waitProgressBarTime);
        var rewardIndex = CheckReward();
        if (rewardIndex >= 0)
        {
            spine.SetTrigger("open");
            yield return new WaitForSeconds(openChestTime);
            ReceivReward(rewardIndex);
        }
        else
        {
            CloseWindow();
        }

    }

    private void OnDestroy()
    {
        if (m_match3TaskLogic == null) return;
        m_match3TaskLogic.OnCompleteLevel -= OpenWindow;
    }

    /// <summary>
    /// Returns the index of the first reward in list order whose level is at or below the current
    /// progress and which is not yet received, or -1. Example: with levels 3, 6 and 9, progress 7
    /// and reward 0 already received, the result is 1.
    /// </summary>
    protected int CheckReward()
    {
        int currentLevel = m_collectItem.Progress;
        var reward = -1;
        if (m_RewardPart != null)
        {
            reward = m_RewardPart.rewards.FindIndex(x => x.level <= currentLevel && !x.Received);
            if (reward != -1)
            {
                return reward;
            }
        }
        return reward;
    }

    /// <summary>
    /// The text gets the one-based chest number and the total, so reward 1 of 3 formats as 2 and 3.
    /// The reward is marked received, and the chest closed, only when the popup is accepted.
    /// </summary>
    protected void ReceivReward(int reward)
    {
        var window = MonoSingleton<UIMainController>.Instance.GetWindow<CascadeChestsRewardPopup>(rewardPopupName);
        window.text.text = string.Format(Language.Get(rewardText.key, rewardText.sheet), reward + 1, m_RewardPart.rewards.Count);
        window.SetSkin(reward);
        window.GiftsPack = m_RewardPart.rewards[reward].pack;
        window.OpenPopup(x =>
        {
            if (x.CallbackType == PopupCallbackType.Accepted)
            {
                m_RewardPart.ReceivedReward(reward);
                spine.SetTrigger("close");
                CloseWindow();
            }
        });
    }
    /// <summary>
    /// The spine is reinitialized only when the skin actually changes, which avoids resetting its
    /// animation for no reason. skinsName and keys need an entry for every index GetChestNumber can
    /// return.
    /// </summary>
    protected void SetSkin(int number)
    {
        if (spine.initialSkinName != skinsName[number])
        {
            spine.initialSkinName = skinsName[number];
            spine.Initialize(true);
        }
        SetKey(number);
    }
    protected void SetKey(int number)
    {
        for (int i = 0; i < keys.Length; i++)
        {
            keys[i].SetActive(false);
        }
        keys[number].SetActive(true);
    }
    /// <summary>
    /// Picks the first reward whose level is at or above the progress, so reaching a level exactly
    /// still counts as that chest. If progress is past every level, the last index is used. With
    /// levels 3, 6 and 9, progress 3 gives 0, progress 4 gives 1 and progress 12 gives 2.
    /// </summary>
    protected int GetChestNumber()
    {
        for (int i = 0; i < m_RewardPart.rewards.Count; i++)
        {
            if (m_collectItem.Progress <= m_RewardPart.rewards[i].level)
            {
                return i; 
            }
        }
        return m_RewardPart.rewards.Count - 1;
    }

    /// <summary>
    /// The bar shows progress within the current tier, measured from the previous reward's level.
    /// With levels 3, 6 and 9, last progress 4 and progress 5, the chest is 1, so need is 3,
    /// current is 2 and last is 1.
    /// </summary>
    protected void SetValueOfProgressBars()
    {
        int chestNumber = GetChestNumber();
        int needValue, currentValue, lastValue;
        if (chestNumber == 0)
        {
            needValue = m_RewardPart.rewards[chestNumber].level;
            currentValue = m_collectItem.Progress;
            lastValue = m_collectItem.LastProgress;
        }
        else
        {
            needValue = m_RewardPart.rewards[chestNumber].level - m_RewardPart.rewards[chestNumber - 1].level;
            currentValue = m_collectItem.Progress - m_RewardPart.rewards[chestNumber - 1].level;
            lastValue = m_collectItem.LastProgress - m_RewardPart.rewards[chestNumber - 1].level;
        }
        progressBar.SetData(needValue, currentValue, lastValue, true, false);
    }
}
