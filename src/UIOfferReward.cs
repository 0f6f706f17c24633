/*
 * Writes a reward amount into a localized text. The first product in the offer whose source
 * product name matches _rewardType, ignoring case, has its Count divided by koeff and formatted
 * into the string for _textKey. Nothing changes when no product matches or the offer is null.
 */
using System;
using UnityEngine; 
using TMPro; 

public class UIOfferReward : MonoBehaviour {
  [SerializeField] private TMP_Text _rewardTime;

  [SerializeField]
  private string _rewardType;

  [SerializeField] private string _textKey;
  [SerializeField] private string _textSheetTitle;
  [SerializeField] private int koeff = 1;

  public void GetRewardInfo(SpecialOffer offerPack) {
    if (offerPack != null) {
      for (var i = 0; i < offerPack.ProductsPack.Products.Count; i++) {
        if (offerPack.ProductsPack.Products[i].Source.ProductName.Equals(_rewardType, StringComparison.InvariantCultureIgnoreCase)) {
          var rewardInterval = offerPack.ProductsPack.Products[i].Count / koeff;

          if (_rewardTime != null) {
            _rewardTime.text = string.Format(Language.Get(_textKey, _textSheetTitle), rewardInterval);
          }

          return;
        }
      }
    }
  }
}
