/*
 * Match-3 reward view that shows "+" followed by the count.
 */
using UnityEngine;

public class UIMatch3RewardProduct : UIBaseProduct
{
	public int minValueForShowText = 1;

	public override Products.BaseProduct Origin
	{
		get
		{
			return base.Origin;
		}
		set
		{
			base.Origin = value;
			if (this.text != null)
			{
				// With the default minimum of 1, a count of 1 hides the text and a count of 2
				// shows "+2".
				this.text.gameObject.SetActive(this.origin.Count > this.minValueForShowText);
				this.text.text = '+' + this.origin.Count.ToString();
			}
		}
	}
}
