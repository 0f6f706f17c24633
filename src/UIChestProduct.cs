/// <summary>
/// Chest reward view that writes the count directly and skips the base asset loading.
/// Infinite-lives sources show the remaining time, and other sources show "x" and the count, for
/// example "x2".
/// </summary>
public class UIChestProduct : UIBaseProduct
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
			if (this.text == null)
			{
				return;
			}
			if (this.origin is Products.Product && (this.origin as Products.Product).Source is Products.InfinityLivesSource)
			{
				this.text.text = UnlimitedLivesReward.GetLeftTime(this.origin.Count);
			}
			else
			{
				this.text.text = "x" + this.origin.Count;
			}
		}
	}
}
