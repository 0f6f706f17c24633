/*
 * Level-complete panel for a collect event: when opened while the event is active, it shows the
 * items gained since the last change, draws progress toward the next unclaimed reward and opens
 * the reward popup for the first reached but unclaimed reward.
 */
using DG.Tweening;
using InGameEvents;
using TMPro;
using UnityEngine;

public class UICollectEventCompleteLevelPart : UICollectEventWindowBase
{
	[Header("UICollectEventCompleteLevelPart")]
	public TextMeshProUGUI deltaCount;
	public GameObject deltaCountAnimation;
	public UIProgress progress;

	public string rewardPopupName = "RewardPopup";

	public override void Init(CompositeEventItem item)
	{
		base.Init(item);
	}

	public override void OpenWindow()
	{
		if (!m_CollectItem.IsActive)
		{
			return;
		}
		
		base.OpenWindow();

		int deltaProgress = m_CollectItem.Progress - m_CollectItem.LastProgress;
		if (deltaProgress > 0)
		{
			deltaCount.text = deltaProgress.ToString();
			deltaCountAnimation.SetActive(true);
		}
		else
		{
			deltaCountAnimation.SetActive(false);
		}
		
		UpdateProgress();
		
		int reward = m_RewardPart.rewards.FindIndex(x => x.level <= m_CollectItem.Progress && !x.Received);
		if (reward != -1)
		{
			ReceiveReward(reward);
		}
	}

	protected virtual void ReceiveReward(int index)
	{
		UIBaseRewardPopup window = MonoSingleton<UIMainController>.Instance.GetWindow<UIBaseRewardPopup>(rewardPopupName);
		window.GiftsPack = m_RewardPart.rewards[index].pack;
		window.OpenPopup(delegate (PopupCallbackParameters x)
		{
			if (x.CallbackType == PopupCallbackType.Accepted)
			{
				m_RewardPart.ReceivedReward(index);
			}
		});
	}

	public void UpdateProgress()
	{
		if (progress == null)
			return;

		// The bar spans from the previous reward's level to the next unclaimed one: with reward
		// levels 10, 25 and 50 and the first received, it runs 15 steps from 10, so progress 18
		// shows 8 of 15.
		int lastLevel = m_RewardPart.rewards.FindIndex(x => !x.Received);
		// With every reward received, the bar measures against the last reward.
		if (lastLevel == -1)
			lastLevel = m_RewardPart.rewards.Count - 1;
		int maxLevelID = m_RewardPart.rewards[lastLevel].level;
		
		int prevMaxLevelID = 0;
		int toNextRewards = 0;
		
		for (int i = 0; i < m_RewardPart.rewards.Count; i++)
		{
			if (i < lastLevel)
			{
				prevMaxLevelID = m_RewardPart.rewards[i].level;
			}

			if (i == lastLevel)
			{
				toNextRewards = m_RewardPart.rewards[i].level - prevMaxLevelID;
			}
		}
		
		progress.SetData(toNextRewards, 
			m_CollectItem.Progress - prevMaxLevelID, 
			Mathf.Max(m_CollectItem.LastProgress - prevMaxLevelID, 0),
			m_CollectItem.Progress != m_CollectItem.LastProgress);
	}
}
