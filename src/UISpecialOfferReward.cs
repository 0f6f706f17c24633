/*
 * Shows a reward amount as a multiplier, so an amount of 3 displays as "x3". It also loads assets
 * for the text when references are set. Both steps skip a missing component.
 */
using TMPro;
using UnityEngine;

public class UISpecialOfferReward : MonoBehaviour
{
    [SerializeField]
    public TMP_Text _rewardTextElement;

    [SerializeField]
    public UITextAssetReferences assetReferences;

    public virtual void SetAmount(int amount)
    {
        if (_rewardTextElement != null)
        {
            _rewardTextElement.text = string.Format("x{0}", amount);
        }

        if (assetReferences != null)
        {
            assetReferences.LoadAssets();
        }
    }
}
