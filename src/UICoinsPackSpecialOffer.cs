/*
 * Special-offer popup that also shows the coin count of the offer's coin reward.
 */
using TMPro;
using UnityEngine;

public class UICoinsPackSpecialOffer : UISpecialOfferPopup
{
    [SerializeField]
    private TMP_Text _coinsTextElement;

    public override void UpdateElements()
    {
        base.UpdateElements();

        var product = RewardsList.GetCoinsReward(_specialOffer.ProductsPack);
        _coinsTextElement.text = product.Count.ToString();
    }
}
