/*
 * Opens the event's special popup in the window queue on the update after a reward from the
 * event's RewardPart is received. With ignoreLastReward set, receiving the final reward in the
 * list opens nothing. A value of -1 in lastReward means no reward is pending.
 */
using System;
using UnityEngine;

[Serializable]
public class ShowMainPopupAfterReward : InGameEvents.EventPart
{
	[SerializeField]
	protected bool ignoreLastReward;

	protected int lastReward;

	protected RewardPart m_rewardPart;

	public override void OnInit()
	{
		m_rewardPart = EventItem.GetPart<RewardPart>();
		m_rewardPart.OnReceivedReward += new Action<int>(SaveLastReward);
		lastReward = -1;
	}

	protected void SaveLastReward(int index)
	{
		lastReward = index;
	}

	public override void UpdateEvent()
	{
		if (lastReward >= 0 && (!ignoreLastReward || lastReward != m_rewardPart.rewards.Count - 1))
		{
			UIPopupWindow specialEventPopup = EventItem.GetSpecialEventPopup();
			specialEventPopup.OpenWindowInQueue();
			lastReward = -1;
		}
	}

	protected override void OnDisable()
	{
		if (m_rewardPart != null)
		{
			m_rewardPart.OnReceivedReward -= new Action<int>(SaveLastReward);
		}
	}
}
