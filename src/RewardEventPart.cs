/*
 * Tracks level-gated reward packs for an event. Received flags are not serialized; they are saved
 * as the levels of received rewards and restored by matching those levels back to entries.
 * ApplyReward and ReceivedReward mark one reward and raise OnReceivedReward. When
 * disablePartOnComplite is set, they also make the part unavailable once every reward is received.
 */
using Products;
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class RewardEventData
{
	public int level;

	public ProductsPack pack;

	[NonSerialized]
	private bool _received;

	public bool Received
	{
		get
		{
			return _received;
		}
		set
		{
			_received = value;
		}
	}
}
[Serializable]
public class RewardPart : InGameEvents.EventPart
{
	public List<RewardEventData> rewards;

	public bool disablePartOnComplite;

	protected bool m_dissablePart;

	public override bool IsAvailable
	{
		get
		{
			return !m_dissablePart && base.IsAvailable;
		}
	}

	public event Action<int> OnReceivedReward;

	public override void OnInit()
	{
		CheckForDisablePart();
	}

	public void ApplyReward(int index)
	{
		rewards[index].pack.Use();
		ReceivedReward(index);
	}

	public void ReceivedReward(int index)
	{
		rewards[index].Received = true;
		CheckForDisablePart();
		EventHelper.SafeCall(this.OnReceivedReward, index);
	}

	public bool IsRewardReceived(int index)
	{
		return rewards[index].Received;
	}

	public bool IsReceived(int index)
	{
		return rewards[index].Received;
	}

	public void ApplyRewardByLevel(int level)
	{
		// Scans from the end and grants one reward, the last unreceived entry whose level is at
		// most level. With levels 2, 5 and 8 and level 6, the level-5 entry is used. Unlike
		// ApplyReward, this neither raises OnReceivedReward nor rechecks the disable flag.
		for (int i = rewards.Count - 1; i >= 0; i--)
		{
			RewardEventData rewardEventData = rewards[i];
			if (!rewardEventData.Received && level >= rewardEventData.level)
			{
				rewardEventData.pack.Use();
				rewardEventData.Received = true;
				break;
			}
		}
	}

	public bool IsAllRewardsReceived()
	{
		return rewards.All((RewardEventData x) => x.Received);
	}

	public override void Load(EventData.SEvent sEvent)
	{
		base.Load(sEvent);
		for (int i = 0; i < sEvent.rewards.Count; i++)
		{
			RewardEventData rewardEventData = rewards.Find((RewardEventData x) => x.level == sEvent.rewards[i]);
			if (rewardEventData != null)
			{
				rewardEventData.Received = true;
			}
		}
	}

	public override void Save(EventData.SEvent sEvent)
	{
		List<int> rewards = sEvent.rewards;
		for (int i = 0; i < this.rewards.Count; i++)
		{
			// Levels already in the saved list are kept and not added again.
			if (this.rewards[i].Received && !rewards.Contains(this.rewards[i].level))
			{
				rewards.Add(this.rewards[i].level);
			}
		}
		base.Save(sEvent);
	}

	private void CheckForDisablePart()
	{
		if (disablePartOnComplite)
		{
			for (int i = 0; i < rewards.Count; i++)
			{
				if (!rewards[i].Received)
				{
					return;
				}
			}
			m_dissablePart = true;
		}
	}
}
