/*
 * Serializable deposit record holding platform, receipt, gold, iso, amount and client time.
 */
using System;

[Serializable]
public class DepositDTO
{
	public string platform;

	public string receipt;

	public int gold;

	public string iso;

	public float amount;

	public long clientTime;
}
