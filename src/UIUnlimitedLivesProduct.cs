/*
 * Unlimited-lives view that shows the product count as remaining time each time Origin is set.
 * Calling UpdateText again refreshes it.
 */
using TMPro;

using UnityEngine;
using UnityEngine.UI;

public class UIUnlimitedLivesProduct : UIBaseProduct
{
	public override Products.BaseProduct Origin
	{
		get
		{
			return base.Origin;
		}
		set
		{
			base.Origin = value;
			this.UpdateText();
		}
	}

	public void UpdateText()
	{
		this.text.text = UnlimitedLivesReward.GetLeftTime(this.Origin.Count);
	}
}
