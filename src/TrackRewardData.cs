/*
 * Holds the fields of a reward analytics event.
 */
using UnityEngine;

public class TrackRewardData
{
	public string rewardId;
	public string categoryId;
	public string sourceTypeId;
	public int amount;
	public int levelId;
	public int levelMatId;
}
