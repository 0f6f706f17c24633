/*
 * Shows how many of a combined offer's mini packs are unavailable. Packs that are non-null,
 * one-time-purchase and not sold out are counted as completed. The remainder is the target, which
 * is shown beside the total and as the slider fraction.
 */
using TMPro; 
using UnityEngine; 
using UnityEngine.Serialization; 
using UnityEngine.UI; 

public class UIOfferProgressBar : MonoBehaviour {
  [SerializeField] private TMP_Text _overallProgress;

  [SerializeField] private TMP_Text _targetProgress;

  [SerializeField] private Slider _slider;

  public void CalculateProgress(SpecialOffer offerPack) {
    if (offerPack is CombinedSpecialOffer combinedPack) {
      var completed = 0;
      foreach (var mini in combinedPack.miniPacks) {
        if (mini == null || !mini.OneTimePurchase || mini.IsSoldOut()) {
          continue;
        }

        completed++;
      }

      var total = combinedPack.miniPacks.Length;
      // Example: 4 mini packs with 1 sold out give completed 3, target 1 and slider 0.25.
      var target = total - completed;

      if (_targetProgress != null) {
        _targetProgress.text = target.ToString();
      }

      if (_overallProgress != null) {
        _overallProgress.text = total.ToString();
      }

      if (_slider != null) {
        _slider.value = (float)target / total;
      }
    }
  }
}
