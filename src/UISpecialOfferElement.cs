/*
 * Fills one mini pack's card inside a combined offer popup: prices, percent texts, a coin count
 * and a row of other reward items separated by plus icons. SetParentPopup and SetMiniPack must be
 * called before the buy button is used. SetMiniPack looks up the offer's data object through
 * GameController, sets the init flag and builds the elements. A buy click on a pack that is not
 * sold out notifies the parent popup, then uses the mini pack. A language switch rebuilds the card
 * once it is initialised.
 */
using System.Collections.Generic; 
using UnityEngine; 
using TMPro; 

public class UISpecialOfferElement : MonoBehaviour, ILocalize {
  [SerializeField]
  private TMP_Text _buttonTextElement;
  [SerializeField]
  private TMP_Text _oldPriceTextElement;
  [SerializeField]
  private TMP_Text _newPriceTextElement;
  [SerializeField]
  private TMP_Text _percentTextElement1;
  [SerializeField]
  private TMP_Text _percentTextElement2;
  [SerializeField]
  private TMP_Text _coinsTextElement;
  [SerializeField]
  private UIAdvancedLayoutGroup _layourGroup;

  private SpecialOffer _specialOffer;
  private SpecialOfferSO _specialOfferSO;
  private SpecialOfferMiniPack _miniPack;
  private UICombinedSpecialOfferPopup _parentPopup;
  private List<UIBaseProduct> _rewardItems = new List<UIBaseProduct>();
  private List<GameObject> _plusItems = new List<GameObject>();
  /// <summary>
  /// Set only by SetMiniPack; OnLanguageSwitch checks it so a switch before a mini pack is assigned
  /// does not touch the unset fields.
  /// </summary>
  protected bool init;

  public void SetParentPopup(UICombinedSpecialOfferPopup parentPopup) {
    _parentPopup = parentPopup;
  }

  public void SetMiniPack(SpecialOffer specialOffer, SpecialOfferMiniPack miniPack) {
    _specialOffer = specialOffer;
    // The data object supplies the second percent text and rewardPrefabNameTemplate, which
    // UpdateElements and CreateNotCoinsRewardElements rely on.
    _specialOfferSO = MonoSingleton<GameController>.Instance.SpecialOffers.GetSpecialOfferSO(_specialOffer);
    _miniPack = miniPack;
    init = true;
    UpdateElements();
    UpdateState();
  }

  public void OnBuyButtonClick() {
    if (_miniPack.IsSoldOut()) {
      return;
    }

    _parentPopup.OnBuyButtonClick();
    _miniPack.Use();
  }

  private void UpdateState() { }

  private void UpdateElements() {
    _oldPriceTextElement.text = _miniPack.GetLocalizedOldPriceText();
    _newPriceTextElement.text = _miniPack.GetLocalizedNewPriceText();
    _percentTextElement1.text = _miniPack.GetPercentText();
    _percentTextElement2.text = _specialOfferSO.GetLocalizedPercentText();
    var diamondsReward = RewardsList.GetCoinsReward(_miniPack.ProductsPack);
    // Coins appear only as this count; the item row below is built from GetNotCoinsReward instead.
    _coinsTextElement.text = diamondsReward.Count.ToString();
    // Previous reward and plus instances are removed before a full new set is added to the layout.
    foreach (var item in _rewardItems) {
      Destroy(item.gameObject);
    }
    _rewardItems.Clear();
    foreach (var plus in _plusItems) {
      Destroy(plus);
    }
    _plusItems.Clear();
    CreateNotCoinsRewardElements(RewardsList.GetNotCoinsReward(_miniPack.ProductsPack));
  }

  private void CreateNotCoinsRewardElements(List<Products.Product> rewards) {
    // index counts rewards that were instantiated, so a plus goes before each reward after the
    // first one placed: rewards A, B and C give A + B + C with two plus instances.
    var index = 0;
    foreach (var rewardItem in rewards) {
      if (index != 0) {
        var plusPrefabName = string.Format(_specialOfferSO.rewardPrefabNameTemplate, "plus");
        var plusPrefab = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<GameObject>("uibundle", plusPrefabName, true);
        var plusInstance = Instantiate(plusPrefab, _layourGroup.transform, false);
        AssetReferenceUtils.LoadAssets(plusInstance);
        _plusItems.Add(plusInstance);
      }

      var prefabName = string.Format(_specialOfferSO.rewardPrefabNameTemplate, rewardItem.Source);
      var reward = RewardsList.InstantiatePrefab(rewardItem, prefabName, _layourGroup.transform);
      if (reward) {
        _rewardItems.Add(reward);
        index++;
      }
    }

    _layourGroup.RebuildLayout();
  }

  public void OnLanguageSwitch() {
    if (init) {
      UpdateElements();
    }
  }
}
