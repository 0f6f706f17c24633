/// <summary>
/// Reward view that shows "x" followed by the count, for example "x3". It replaces the base setter
/// and so skips the asset loading.
/// </summary>
public class UIAdsRewardProduct : UIBaseProduct
{
	public override Products.BaseProduct Origin
	{
		get
		{
			return this.origin;
		}
		set
		{
			this.origin = value;
			this.text.text = "x" + this.origin.Count;
		}
	}
}
