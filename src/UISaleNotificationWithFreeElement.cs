/*
 * Countdown notification for a CombinedSpecialOffer. On each timer tick it counts the unsold mini
 * packs that are GameSpecialOfferMiniPack. If there are any, it shows the free badge; otherwise it
 * shows the percent text and element with the highest percent among the unsold packs.
 */
using UnityEngine;
using System.Linq;

public class UISaleNotificationWithFreeElement : UISaleNotificationWithTimeElement
{
    [Header("UISaleNotificationWithFreeElement")]
    [SerializeField]
    private GameObject _freeElement;
    [SerializeField]
    private GameObject _percentElement;
    [SerializeField]
    private string percentFormat = "{0}%";

    /// <summary>
    /// Set by a cast in OnOriginSet. UpdateFreeElement reads it without a null check, so Origin
    /// must be a CombinedSpecialOffer.
    /// </summary>
    private CombinedSpecialOffer combinedOrigine;

    protected override void OnOriginSet()
    {
        base.OnOriginSet();

        combinedOrigine = Origin as CombinedSpecialOffer;
    }

    /// <summary>
    /// Runs on every timer tick, so the badge follows packs as they sell out.
    /// </summary>
    protected override void UpdateTimerText()
    {
        base.UpdateTimerText();

        UpdateFreeElement();
    }

    private void UpdateFreeElement()
    {
        int freeCount = 0;

        for (int i = 0; i < combinedOrigine.miniPacks.Length; i++)
        {
            if (combinedOrigine.miniPacks[i] is GameSpecialOfferMiniPack && !combinedOrigine.miniPacks[i].IsSoldOut())
            {
                freeCount++;
            }
        }

        // Any free pack shows the free badge and hides both percent displays.
        if (_freeElement != null)
        {
            _freeElement.SetActive(freeCount > 0);
        }

        if (_percentTextElement != null)
        {
            _percentTextElement.gameObject.SetActive(freeCount <= 0);
            // Max of the unsold packs' percents; the default value if every pack is sold out.
            var percent = combinedOrigine.miniPacks.Where(x => !x.IsSoldOut()).Select(x => x.Percent).DefaultIfEmpty().Max().ToString();
            _percentTextElement.text = string.Format(percentFormat, percent);
        }

        if (_percentElement != null)
        {
            _percentElement.SetActive(freeCount <= 0);
        }
    }
}
