/*
 * Shows a special offer with its reward products and a localized buy button. Opening reports the
 * window as open to the special offers controller. Each UpdateElements rebuilds the reward
 * visuals: at fixed placement slots for every product of the pack, or inside a layout group for
 * the non-coin products from RewardsList.GetNotCoinsReward, destroying the previous instances
 * first. A buy click counts only once the window is fully open, records an offer view in IAP
 * history when the offer is a SpecialOffer, then runs the base purchase and closes.
 */
using System.Collections.Generic;
using Assets.Scripts.Core;
using Products;
using TMPro;
using UnityEngine;

public class UIGiftOfferPopup : UIBaseSpecialOfferPopup
{
    [SerializeField] private TMP_Text _buttonTextElement;
    [SerializeField] private UIElementPlacement _rewardElementsPlacement;
    [SerializeField] private UIAdvancedLayoutGroup _rewardsLayourGroup;

    /// <summary>
    /// Starts empty so the first destroy loop does nothing.
    /// </summary>
    private UIBaseProduct[] _rewards = new UIBaseProduct[0];

    /// <summary>
    /// Objects created by the layout-group branch, cleared and refilled on every update.
    /// </summary>
    private readonly List<GameObject> _layoutElements = new List<GameObject>();

    public override void OpenWindow()
    {
        base.OpenWindow();
        GameController.Instance.SpecialOffers.ReportSpecialOfferWindowStateChange(true);
    }

    public override void UpdateElements()
    {
        base.UpdateElements();
        UpdateRewardsElements();
        _buttonTextElement.text = _specialOfferSO.GetLocalizedButtonText();
    }

    public override void OnBuyButtonClick()
    {
        // Clicks during the opening transition are dropped.
        if (IsWindowCompletelyOpen())
        {
            if (_specialOffer is SpecialOffer)
            {
                MonoSingleton<StorageController>.Instance.IAPHistory.AddOfferView(_specialOffer as SpecialOffer);
            }
            base.OnBuyButtonClick();
            CloseWindow();
        }
    }

    /// <summary>
    /// Both branches may run when both references are assigned; the second then keeps the
    /// _rewards array made by the first.
    /// </summary>
    private void UpdateRewardsElements()
    {
        if (_rewardElementsPlacement)
        {
            for (int i = 0; i < _rewards.Length; i++)
            {
                // DestroyImmediate removes the old items within this frame, before the new ones
                // are created.
                DestroyImmediate(_rewards[i].gameObject);
            }

            _rewards = new UIBaseProduct[_specialOffer.ProductsPack.Products.Count];

            for (int i = 0; i < _rewards.Length; i++)
            {
                Product product = _specialOffer.ProductsPack.Products[i];
                // The template is filled with the product name, e.g. a template "Reward_{0}" and a
                // product named "Hearts" give "Reward_Hearts".
                string rewardPrefabName = string.Format(_specialOfferSO.rewardPrefabNameTemplate, product.Source.ProductName);
                _rewards[i] = RewardsList.InstantiatePrefab(product, rewardPrefabName, _rewardElementsPlacement.GetPosition(i));
            }
        }

        if (_rewardsLayourGroup)
        {
            for (int i = 0; i < _layoutElements.Count; i++)
            {
                DestroyImmediate(_layoutElements[i].gameObject);
            }

            _layoutElements.Clear();
            List<Product> products = RewardsList.GetNotCoinsReward(_specialOffer.ProductsPack);
            if (!_rewardElementsPlacement) _rewards = new UIBaseProduct[products.Count];

            int index = 0;
            foreach (Product product in products)
            {
                string rewardPrefabName = string.Format(_specialOfferSO.rewardPrefabNameTemplate, product.Source.ProductName);
                GameObject resource = AssetBundlesLoader.Instance.GetBundleAssetByName<GameObject>("uibundle", rewardPrefabName, true);
                var element = RewardsList.InstantiatePrefab(product, rewardPrefabName, _rewardsLayourGroup.transform);
                _layoutElements.Add(element.gameObject);
                index++;
            }

            // Called once after all children are added, so the layout is computed over the full
            // set.
            _rewardsLayourGroup.RebuildLayout();
        }
    }
}
