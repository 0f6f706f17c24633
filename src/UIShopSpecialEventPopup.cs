/*
 * Shop event popup that shows the event's shop items, a progress bar and goal markers for rewards.
 * Each UpdateElements call re-sorts the items by status and gives the bar the previous and current
 * progress. When a reward's level is reached but not yet received, it opens the reward popup,
 * optionally after rewardDelay. Init must run first, because it sets the shop part and the item
 * list the other methods read.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using DG.Tweening;
using InGameEvents;
using UnityEngine;
using TMPro;
using Shop;

public class UIShopSpecialEventPopup : UISpecialEventPopup
{
	[Serializable]
	public struct Goal
	{
		public GameObject gameObject;

		public RectTransform tooltipPosition;

		public TMP_Text count;
	}

	public UIShopItemContainer itemsContainer;

	public string tooltipTextKey;

	[Space]
	public Goal[] goals;

	[Space]
	public string tooltipPopupName = "RewardTooltip";

	[Space]
	public float rewardDelay = 0.5f;

	public string rewardPopupName = "RewardPopup";

	protected ShopEventPart _ShopEventPart;

	protected List<ShopItem> items;

	/// <summary>
	/// Last progress given to the bar, passed back as its previous value. Zero means it has not
	/// been taken yet.
	/// </summary>
	private int _currentProgress;

	public override void Init(CompositeEventItem specialEvent)
	{
		_ShopEventPart = specialEvent.GetPart<ShopEventPart>();
		items = Enumerable.ToList(Enumerable.Cast<ShopItem>(_ShopEventPart.elements));
		itemsContainer.UpdateContainer(items);
		base.Init(specialEvent);
	}

	public override void InitElements()
	{
		base.InitElements();
		// Set only while still zero, so later InitElements calls keep the last shown value.
		if (_currentProgress == 0)
		{
			_currentProgress = _ShopEventPart.Progress;
		}
	}

	public void UpdateGoals()
	{
		// Walks only as many entries as both goals and rewards have. A received reward hides its
		// goal marker.
		for (int i = 0; i < Mathf.Min(goals.Length, m_RewardPart.rewards.Count); i++)
		{
			goals[i].gameObject.SetActive(!m_RewardPart.rewards[i].Received);
			if (goals[i].count != null)
			{
				goals[i].count.text = m_RewardPart.rewards[i].level.ToString();
			}
		}
	}

	public override void UpdateElements()
	{
		base.UpdateElements();
		// List.Sort is not stable, so items with equal status may change places between calls.
		items.Sort((ShopItem x, ShopItem y) => x.status.CompareTo(y.status));
		itemsContainer.UpdateContainer(items);
		if ((bool)progressBar)
		{
			progressBar.SetData(_ShopEventPart.TotalCost, _ShopEventPart.Progress, _currentProgress);
			_currentProgress = _ShopEventPart.Progress;
		}
		if (!(m_RewardPart != null))
		{
			return;
		}
		// Picks the first reached, unreceived reward. Example: levels 10 and 20, progress 25,
		// first one received, gives index 1. At most one reward is started per call.
		int reward = m_RewardPart.rewards.FindIndex(delegate(RewardEventData x)
		{
			return x.level <= _ShopEventPart.Progress && !x.Received;
		});
		if (reward != -1)
		{
			if (rewardDelay > 0f)
			{
				InvokeHelper.Invoke(delegate
				{
					ReceivReward(reward);
				}, rewardDelay, false);
			}
			else
			{
				ReceivReward(reward);
			}
		}
		UpdateGoals();
	}

	protected override void ReceivReward(int index)
	{
		// Closes this popup and shows the reward pack. The reward is marked received only in the
		// popup's callback, after this window is requeued.
		ClosePopupAccepted();
		UIBaseRewardPopup window = MonoSingleton<UIMainController>.Instance.GetWindow<UIBaseRewardPopup>(rewardPopupName);
		window.GiftsPack = m_RewardPart.rewards[index].pack;
		window.OpenPopup(delegate
		{
			OpenWindowInQueue();
			m_RewardPart.ReceivedReward(index);
		});
	}

	public virtual void ShowTooltip(int index = -1)
	{
		// With index -1 the first unreceived reward is shown, anchored at its goal. Otherwise the
		// given reward is used, and the popup's own position serves when no goal matches.
		RectTransform rectTransform = null;
		if (index >= 0 && index < goals.Length)
		{
			rectTransform = goals[index].tooltipPosition;
		}
		RewardEventData rewardEventData = null;
		if (index == -1)
		{
			for (int i = 0; i < m_RewardPart.rewards.Count; i++)
			{
				if (!m_RewardPart.rewards[i].Received)
				{
					rewardEventData = m_RewardPart.rewards[i];
					if (i < goals.Length)
					{
						rectTransform = goals[i].tooltipPosition;
					}
					break;
				}
			}
		}
		else
		{
			rewardEventData = m_RewardPart.rewards[index];
		}
		if (rewardEventData != null)
		{
			UIRewardTooltipPopup window = MonoSingleton<UIMainController>.Instance.GetWindow<UIRewardTooltipPopup>(tooltipPopupName);
			window.SetData(rewardEventData.pack.Products, (rectTransform != null) ? rectTransform.position : transform.position);
			if (window is UIRewardTooltipPopupWithText)
			{
				if (!string.IsNullOrEmpty(tooltipTextKey))
				{
					// The text variant opens only while the level is still ahead: level 50 with
					// progress 35 gives 15, and 0 or less opens nothing.
					int remaining = rewardEventData.level - _ShopEventPart.Progress;
					if (remaining > 0)
					{
						(window as UIRewardTooltipPopupWithText).text.text = string.Format(Language.Get(tooltipTextKey, "Events"), remaining);
						window.OpenPopup();
					}
				}
			}
			else
			{
				window.OpenPopup();
			}
		}
	}
}
