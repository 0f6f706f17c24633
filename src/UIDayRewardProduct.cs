/// <summary>
/// Day reward view that formats the count with countFormat and skips the base asset loading. For
/// example, "x{0}" with a count of 3 gives "x3".
/// </summary>
public class UIDayRewardProduct : UIBaseProduct
{
	public string countFormat = "x{0}";

	public override Products.BaseProduct Origin
	{
		get
		{
			return this.origin;
		}
		set
		{
			this.origin = value;
			if (this.text != null)
			{
				this.text.text = string.Format(this.countFormat, this.origin.Count);
			}
		}
	}
}
