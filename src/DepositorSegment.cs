/*
 * Segment for players who have paid before, configured with JSON ranges. It is active only when
 * the purchase history marks the player as a depositor and three values each fall in range: days
 * since the last purchase, the last deposit value and the largest deposit value. Checks run in
 * that order and stop at the first failure.
 */
using SimpleJSON;

public class DepositorSegment : OfferSegment
{
	public int LastDepositTimeMin { get; set; }

	public int LastDepositTimeMax { get; set; }

	public float LastDepositValueMin { get; set; }

	public float LastDepositValueMax { get; set; }

	public float MaxDepositValueMin { get; set; }

	public float MaxDepositValueMax { get; set; }

	public override bool IsDepositor
	{
		get
		{
			return true;
		}
	}

	public override bool IsActive()
	{
		if (!base.IAPHistory.IsDepositor())
		{
			return false;
		}
		if (!this.CheckLastDepositTime())
		{
			return false;
		}
		if (!this.CheckLastDepositValue())
		{
			return false;
		}
		if (!this.CheckMaxDepositValue())
		{
			return false;
		}
		return true;
	}

	public override void InitByJSON(JSONNode json)
	{
		base.InitByJSON(json);
		this.LastDepositTimeMin = json["ldtmin"].AsInt;
		this.LastDepositTimeMax = json["ldtmax"].AsInt;
		this.LastDepositValueMin = json["ldvmin"].AsFloat;
		this.LastDepositValueMax = json["ldvmax"].AsFloat;
		this.MaxDepositValueMin = json["mdvmin"].AsFloat;
		this.MaxDepositValueMax = json["mdvmax"].AsFloat;
	}

	private bool CheckLastDepositTime()
	{
		int daysWithoutPurchase = base.IAPHistory.GetDaysWithoutPurchase();
		// Both bounds are inclusive, so min 3 and max 7 accept days 3 through 7.
		return daysWithoutPurchase >= this.LastDepositTimeMin && daysWithoutPurchase <= this.LastDepositTimeMax;
	}

	private bool CheckLastDepositValue()
	{
		float num = base.IAPHistory.LastDepositValue;
		// A recorded value of 0 is treated as 0.99. The lower bound is inclusive and the upper
		// exclusive, so 0 becomes 0.99 and matches [0.99, 5) but not [1, 5).
		if (num == 0f)
		{
			num = 0.99f;
		}
		return num >= this.LastDepositValueMin && num < this.LastDepositValueMax;
	}

	private bool CheckMaxDepositValue()
	{
		// Follows the same zero-to-0.99 rule and half-open range as the last deposit value.
		float num = base.IAPHistory.MaxDepositValue;
		if (num == 0f)
		{
			num = 0.99f;
		}
		return num >= this.MaxDepositValueMin && num < this.MaxDepositValueMax;
	}
}
