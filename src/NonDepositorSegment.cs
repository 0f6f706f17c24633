/*
 * Segment for players the purchase history does not mark as depositors. It is active when the
 * days-without-purchase count lies inside the configured "regmin" to "regmax" range.
 */
using SimpleJSON;

public class NonDepositorSegment : OfferSegment
{
	public int RegTimeMin { get; set; }

	public int RegTimeMax { get; set; }

	public override bool IsDepositor
	{
		get
		{
			return false;
		}
	}

	public override bool IsActive()
	{
		return !base.IAPHistory.IsDepositor() && this.CheckRegDays();
	}

	public override void InitByJSON(JSONNode json)
	{
		base.InitByJSON(json);
		this.RegTimeMin = json["regmin"].AsInt;
		this.RegTimeMax = json["regmax"].AsInt;
	}

	private bool CheckRegDays()
	{
		int daysWithoutPurchase = base.IAPHistory.GetDaysWithoutPurchase();
		// Both bounds are inclusive, so regmin 0 and regmax 3 accept days 0 through 3.
		return daysWithoutPurchase >= this.RegTimeMin && daysWithoutPurchase <= this.RegTimeMax;
	}
}
