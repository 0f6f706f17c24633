/*
 * Event part that fixes one weighted random reward for the infinity level event and saves which
 * pack was chosen, so the same reward comes back after a reload.
 */
using System.Collections.Generic;
using Products;
using UnityEngine;

[System.Serializable]
[Assets.Scripts.Cutscene.NodeGroup("InfinityLevel")]
public class InfinityLevelRewardPart : InGameEvents.EventPart
{
	public List<int> rewardIndexes;
	[SerializeField] private NestedProductsPackWithWeight rewardsList;
	public NestedProductsPackWithWeight Rewards => rewardsList;

	public override void OnInit() { }

	public ProductsPackWithWeight GetReward()
	{
		// Once an index is stored, its pack is always returned. Only the first call with an empty
		// list rolls the weights.
		if (rewardIndexes.Count > 0)
		{
			return rewardsList.ChildPacks[rewardIndexes[0]];
		}

		int index;
		var res = rewardsList.WeightedPacks.GetRandomWeightedItem(out index);

		rewardIndexes.Add(index);
		return res;
	}

	public override void Load(EventData.SEvent sEvent)
	{
		base.Load(sEvent);
		// The saved list replaces the current one, keeping the earlier roll.
		rewardIndexes = sEvent.rewards;
	}

	public override void Save(EventData.SEvent sEvent)
	{
		base.Save(sEvent);
		sEvent.rewards = rewardIndexes;
	}
}
