/*
 * Offer pack view that adds total and daily coin texts from a MonthlySpecialOfferSO, and a tooltip
 * that shows a localized title.
 */
using TMPro;
using UnityEngine;

public class UIMonthlySpecialOfferPack : UISpecialOfferPack
{
    [Header("UIMonthlySpecialOfferPack")]
    public TMP_Text totalCoins;
    public TMP_Text dailyCoins;
    public string tooltipPopupId;
    public KeySheetPair titleText;

    public override void UpdateElements()
    {
        base.UpdateElements();
        // The offer asset must be a MonthlySpecialOfferSO; for any other type the as-cast gives
        // null, and the next lines throw.
        MonthlySpecialOfferSO monthlySpecialOfferSO = _specialOfferSO as MonthlySpecialOfferSO;
        totalCoins.text = monthlySpecialOfferSO.totalCoins.ToString();
        dailyCoins.text = monthlySpecialOfferSO.dailyCoins.ToString();
    }

    public void ShowTooltip(RectTransform tooltipAnchor)
    {
        UITextTooltip window = MonoSingleton<UIMainController>.Instance.GetWindow<UITextTooltip>(tooltipPopupId);
        // The title text is looked up by its key and sheet at the moment the tooltip opens.
        string data = Language.Get(titleText.key, titleText.sheet);
        // The tooltip is placed at the anchor's world position.
        window.SetData(data, tooltipAnchor.position);
        window.OpenPopup();
    }
}
