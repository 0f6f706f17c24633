/*
 * Shows the text returned by UnlimitedLivesReward.GetLeftTime(amount) instead of the base class's
 * multiplier count, then loads assets as the base class does.
 */
using UnityEngine;

public class UISpecialOfferLivesReward : UISpecialOfferReward
{
    public override void SetAmount(int amount)
    {
        UpdateTimerText(amount);

        if (assetReferences != null)
        {
            assetReferences.LoadAssets();
        }
    }

    private void UpdateTimerText(int amount)
    {
        // Unlike the base class, this does not check the text element for null before writing to
        // it.
        _rewardTextElement.text = UnlimitedLivesReward.GetLeftTime(amount);
    }
}
