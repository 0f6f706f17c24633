/*
 * Shows an unlimited-lives gift as remaining time. The text is refreshed whenever Origin is
 * assigned or UpdateText is called.
 */
using Gifts;
using UnityEngine;

public class UIUnlimitedLivesGift : UIBaseGift
{
    public override GiftNode Origin
    {
        get
        {
            return base.Origin;
        }
        set
        {
            base.Origin = value;
            UpdateText();
        }
    }

    public void UpdateText() {
        text.text = UnlimitedLivesReward.GetLeftTime(Origin.Value);
    }
}
