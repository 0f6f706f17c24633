/*
 * Main toy shop popup: collected toys show as colored images and missing ones as contours, the toy
 * last added is animated in, and then toy combos are checked to hand out chest rewards.
 * rewardsCombo lists, per chest, the toy indices that must all be received, and chest i pays the
 * RewardPart entry whose level equals i. UpdateElements sets the static state and starts
 * ShowLastAddedItem, which ends in CheckRewards, so rewards are granted only after the new toy's
 * animation. It also shows the time left in one unit and reports each open to analytics.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Match3Engine;
using Products;
using TMPro;
using UnityEngine;

public class UIItemShopPopup : UISpecialEventPopup, IIsAutoOpen
{
    public GameObject[] contourItems;
    public GameObject[] coloredItems;
    public GameObject[] showEffects;
    public GameObject[] chests;
    public GameObject[] checkMarks;
    public Transform[] tooltipPosition;
    
    /// <summary>
    /// Per chest, the toy indices required; its count also caps the received-rewards counter.
    /// </summary>
    public List<INTArray> rewardsCombo;
    
    public float showItemTime = 1f;
    public float effectDuration;

    public TextMeshProUGUI timeValueText;
    public TextMeshProUGUI daysText;
    public TextMeshProUGUI receivedRewardCountText;

    public string infoPopupName;
    
    protected ItemShop.ItemShopEventItem m_ItemShopEventItem;
    protected ItemShop.ItemShopEventPart m_ItemShopEventPart;

    /// <summary>
    /// Wrapper that lets Unity serialize a list of int arrays.
    /// </summary>
    [Serializable]
    public class INTArray
    {
        [SerializeField]
        public int[] num;
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
        SendAnalytics();
    }
    
    /// <summary>
    /// UpdateElements and the coroutines read these cached references, so they need to be set
    /// first.
    /// </summary>
    public override void InitElements()
    {
        StartTimer();
        m_ItemShopEventItem = (ItemShop.ItemShopEventItem) m_Item;
        m_ItemShopEventPart = m_ItemShopEventItem.GetPart<ItemShop.ItemShopEventPart>();
    }

    public override void UpdateElements()
    {
        // Received rewards, clamped to 0 through rewardsCombo.Count, so 4 received with 3 combos
        // shows 3.
        receivedRewardCountText.text = Mathf.Clamp(m_RewardPart.rewards.FindAll((x) => x.Received).Count,
            0, rewardsCombo.Count).ToString();
        for (int i = 0; i < coloredItems.Length; i++)
        {
            // The toy just added is skipped here so ShowLastAddedItem can grow it from zero scale.
            if(i == m_ItemShopEventPart.lastAddedItem)
                continue;
            coloredItems[i].gameObject.SetActive(m_ItemShopEventPart.IsReceivedToy(i));
            contourItems[i].gameObject.SetActive(!m_ItemShopEventPart.IsReceivedToy(i));
            coloredItems[i].gameObject.transform.localScale = Vector3.one;
            showEffects[i].gameObject.SetActive(false);
        }
        int count = 0;

        for (int i = 0; i < rewardsCombo.Count; i++)
        {
            if (m_RewardPart.IsReceived(i))
            {
                ActiveCheckMark(i, true);
                count++;
            }
            else
            {
                ActiveCheckMark(i, false);
            }
        }
        StartCoroutine(ShowLastAddedItem());
    }

    protected override void UpdateTimerText()
    {
        var value = GetSecondsLeft();
        value = (value >= 0) ? value : 0;
		if(value >= 0)
		{
            // Only the largest non-zero unit is shown: 90000 seconds is 1 day 1 hour and shows 1
            // with the days label, 5400 seconds shows 1 hour, and under an hour shows minutes.
            var timeSpan = new TimeSpan(0, 0, value);
            var days = timeSpan.Days;
            var hours = timeSpan.Hours;
            if (days != 0)
            {
                daysText.text = String.Format(Language.Get("TimerFormat.OnlyDays", "Common"), string.Empty);
                timeValueText.text = days.ToString();
            }
            else if (hours != 0)
			{
                daysText.text = String.Format(Language.Get("TimerFormat.OnlyHours", "Common"), string.Empty);
                timeValueText.text = hours.ToString();
            }
            else 
            {
                daysText.text = String.Format(Language.Get("TimerFormat.OnlyMinutes", "Common"), string.Empty);
                timeValueText.text = timeSpan.Minutes.ToString();
            }
		
        }
    }
    
    protected virtual void CheckRewards()
    {
        bool condition = true;
        int count = 0;
        for (int i = 0; i < rewardsCombo.Count; i++)
        {
            // A combo is complete only when every listed toy is received; the first missing toy
            // unmarks that chest and ends its scan.
            condition = true;
            for (int j = 0; j < rewardsCombo[i].num.Length; j++)
            {
                if (!m_ItemShopEventPart.IsReceivedToy(rewardsCombo[i].num[j]))
                {
                    condition = false;
                    ActiveCheckMark(i, false);
                    break;
                }
            }
            
            // The claim check comes after the scan, so a claimed chest with a missing toy still
            // has its mark cleared above.
            if (m_RewardPart.IsReceived(i))
                continue;
            
            if (condition)
            {
                // Chest i maps to the reward whose level equals i; with no such reward, nothing is
                // granted.
                var rewardIndex = m_RewardPart.rewards.FindIndex((x) => x.level == i);
                if (rewardIndex != -1)
                {
                    StartCoroutine(ReceivedReward(rewardIndex, i));
                }   
            }
        }
        receivedRewardCountText.text = Mathf.Clamp(m_RewardPart.rewards.FindAll((x) => x.Received).Count,
            0, rewardsCombo.Count).ToString();  
    }
    
    protected void ActiveCheckMark(int index, bool value)
    {
        // Check mark and chest image are shown one at a time, and the chest's scale is reset.
        checkMarks[index].SetActive(value);
        chests[index].SetActive(!value);
        chests[index].gameObject.transform.localScale = Vector3.one;
    }

    protected IEnumerator ReceivedReward(int rewardIndex, int markIndex)
    {
        // Waits for the window to finish opening, with 0.5f passed to WaitFor, before showing the
        // reward, then claims it, marks the chest and refreshes the counter.
        yield return WaitFor(IsWindowCompletelyOpen, 0.5f);
        ShowReward(m_RewardPart.rewards[rewardIndex].pack);
        m_RewardPart.ReceivedReward(rewardIndex);
        ActiveCheckMark(markIndex, true);
        receivedRewardCountText.text = Mathf.Clamp(m_RewardPart.rewards.FindAll((x) => x.Received).Count,
            0, rewardsCombo.Count).ToString();
    }
    /// <summary>
    /// After the reward popup closes, if the received count equals the combo count, the last entry
    /// in rewards is shown and claimed; e.g. 3 combos and 3 received open it.
    /// </summary>
    protected IEnumerator ReceivedLastReward()
    {
        var rewardPopup = MonoSingleton<UIMainController>.Instance.GetWindow<UIBaseRewardPopup>("RewardPopup");
        if (rewardPopup != null)
        {
            yield return new WaitUntil(rewardPopup.IsWindowCompletelyClosed);
            int count = 0;
            for(int i = 0; i < m_RewardPart.rewards.Count; i++)
            {
                if (m_RewardPart.rewards[i].Received)
                {
                    count++;
                }
            }

            if (count == rewardsCombo.Count)
            {
                rewardPopup.GiftsPack = m_RewardPart.rewards[m_RewardPart.rewards.Count - 1].pack;
                rewardPopup.OpenPopup();
                m_RewardPart.ReceivedReward(m_RewardPart.rewards.Count - 1);
            }
        }
    }
    
    private void ShowReward(ProductsPack pack)
    {
        var reward = MonoSingleton<UIMainController>.Instance.GetWindow<UIBaseRewardPopup>("RewardPopup");
        if (reward != null)
        {
            reward.GiftsPack = (pack);
            reward.OpenPopup(x => { }, false);
        }
    }
    
    /// <summary>
    /// index goes straight into rewards and tooltipPosition, not through the level lookup used by
    /// CheckRewards.
    /// </summary>
    public void OnChestClick(int index)
    {
        var tooltip = MonoSingleton<UIMainController>.Instance.GetWindow<UIRewardTooltipPopup>("RewardTooltip");
        tooltip.SetData(m_RewardPart.rewards[index].pack.Products, tooltipPosition[index].position);
        tooltip.OpenPopup();
    }
    
    private IEnumerator ShowLastAddedItem()
    {
        var number = m_ItemShopEventPart.lastAddedItem;
        // -1 means no new toy; rewards are still checked below.
        if (number != -1)
        {
            var item = coloredItems[number].gameObject;
            var showEfffect = showEffects[number];
            showEfffect.SetActive(true);
            item.SetActive(true);
            item.transform.localScale = Vector3.zero;
            // Grows the toy from zero to full scale over showItemTime after effectDuration; the
            // contour is hidden and lastAddedItem cleared only after the tween stops.
            var tweener = item.transform.DOScale(1, showItemTime).SetDelay(effectDuration);
            tweener.Play();

            yield return new WaitUntil(() => !tweener.IsPlaying());
            contourItems[number].gameObject.SetActive(false);
            item.transform.localScale = Vector3.one;
            // Reset to -1 so the same toy does not animate again on the next update.
            m_ItemShopEventPart.lastAddedItem = -1;
            
        }

        CheckRewards();
    }
    
    public void ShowInfo()
    {
        UIEventWindow popup;
        popup = MonoSingleton<UIMainController>.Instance.GetWindow<UIEventWindow>(infoPopupName);
        // This popup closes while the info popup is open: accepting starts the match-3 level, and
        // any other result reopens this popup.
        CloseWindow();
        popup.OpenPopup(x =>
        {
            if (x.CallbackType == PopupCallbackType.Accepted)
            {
                var match3 = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");
                match3.OnStartMatch3ButtonClick();
            }
            else
            {
                OpenWindow();
            }
        }, false);

        HideHUD();
    }

    private void SendAnalytics()
    {
        MonoSingleton<AnalyticsController>.Instance.Call<ISpecialEventHandler>(x =>
        {
            var data = new DTOSpecialEventOpen(m_ItemShopEventItem);
            // isAuto is 0 for an automatic open and 1 otherwise; eventLevelId is the number of
            // toys received.
            data.isAuto = IsAutoOpen ? 0 : 1;
            data.eventLevelId = m_ItemShopEventPart.ReceivedToys.Count;
            x.SpecialEventOpen(data);
        });
    }
    public override void TryCloseWindowByEscapeButton() {
        base.TryCloseWindowByEscapeButton();
        // Escape runs the base close handling and also ClosePopupAccepted.
        ClosePopupAccepted();
    }
}
