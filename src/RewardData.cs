/*
 * Serializable reward entry that pairs a reward type string with an amount.
 */
using System;

[Serializable]
public class RewardData
{
	public string type;

	public int amount;
}
