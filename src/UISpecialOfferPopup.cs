/*
 * Fills a special offer popup from _specialOffer and _specialOfferSO: button and price texts, the
 * discount badge, the countdown and the reward items. UpdateElements is the entry point, and each
 * part is skipped when its optional element is unassigned. Rewards go either to the fixed
 * positions of _rewardElementsPlacement or into a layout group with optional "plus" separators.
 * Items from the previous call are destroyed first, so repeated calls rebuild the rewards rather
 * than add to them.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using System;
using ControlledLayout;  

public class UISpecialOfferPopup : UIBaseSpecialOfferPopup
{
	[SerializeField] private TMP_Text            _buttonTextElement;

	[SerializeField] private GameObject          _oldPriceElement;
	[SerializeField] private TMP_Text            _oldPriceTextElement;
	[SerializeField] private TMP_Text            _newPriceTextElement;

	[SerializeField] private GameObject          _percentRoot;
	[SerializeField] private TMP_Text            _percentTextElement1;
	[SerializeField] private TMP_Text            _percentTextElement2;

	[SerializeField] private UIElementPlacement     _rewardElementsPlacement;
	[SerializeField] private UIAdvancedLayoutGroup _rewardsLayourGroup;

	[SerializeField] private GameObject          _timerElement;
	[SerializeField] private UIUpdater           _timerUpdater;
	[SerializeField] private TMP_Text            _timerTextElement;

	[SerializeField] private bool                _usePlusPrefab = true;

	private UIBaseProduct[]                _rewards = new UIBaseProduct[0];
	private List<GameObject>             _layoutElements = new List<GameObject>();

	public override void UpdateElements()
	{
		base.UpdateElements();

		_buttonTextElement.text = _specialOfferSO.GetLocalizedButtonText();
		_oldPriceTextElement.text = _specialOffer.GetLocalizedOldPriceText();
		_newPriceTextElement.text = _specialOffer.GetLocalizedNewPriceText();

		if (_oldPriceElement != null)
		{
			// The old price, like the percent badge, appears only when the offer's percent is
			// positive.
			_oldPriceElement.SetActive(_specialOffer.Percent > 0);
		}

		UpdatePercentElements();
		UpdateTimerElemets();
		UpdateRewardsElements();
	}
	
	private void UpdatePercentElements()
	{
		if (_percentRoot != null)
		{
			_percentRoot.SetActive(_specialOffer.Percent > 0);
			_percentTextElement1.text = $"{_specialOffer.Percent}%";
		}

		// This second percent text is set even when _percentRoot is unassigned, so it must always
		// be assigned.
		_percentTextElement2.text = _specialOfferSO.GetLocalizedPercentText();
	}

	private void UpdateTimerElemets()
	{
		if (_timerElement != null)
		{
			if (_specialOffer.IsTimedOffer())
			{
				// The countdown ticks once a second through UIUpdater; a non-timed offer stops the
				// updater and hides the timer.
				_timerUpdater.StartUpdater(UpdateTimerText, 1f);
				_timerElement.SetActive(true);
			}
			else
			{
				_timerUpdater.StopUpdater();
				_timerElement.SetActive(false);
			}
		}
	}

	private void UpdateTimerText()
	{
		int SecondsLeft = _specialOffer.GetSecondsLeft();
		// An expired offer or negative remaining time closes the popup from inside the tick.
		if (_specialOffer.Expired || SecondsLeft < 0)
		{
			CloseWindow();
			return;
		}

		TimeSpan TimeLeft = new TimeSpan(0, 0, SecondsLeft);

		// Hours come from TotalHours, so counts beyond one day keep adding hours: 93784 seconds
		// shows "26:03:04".
		int Hours = (int)Math.Floor(TimeLeft.TotalHours);

		_timerTextElement.text = $"{Hours:00}:{TimeLeft.Minutes:00}:{TimeLeft.Seconds:00}";
	}

	/*
	 *Rewards 
	 */
	private void UpdateRewardsElements()
	{
		if (_rewardElementsPlacement != null)
		{
			for (int i = 0; i < _rewards.Length; i++)
			{
				Destroy(_rewards[i].gameObject);
			}

			// One reward is created per product, the i-th at positions[i], so positions needs at
			// least as many entries as there are products.
			_rewards = new UIBaseProduct[_specialOffer.ProductsPack.Products.Count];
			for (int i = 0; i < _rewards.Length; i++)
			{
				Products.Product product = _specialOffer.ProductsPack.Products[i];
				// The prefab name fills the SO template with the product name; with a template
				// "{0}_reward", product "coins" gives "coins_reward".
				var rewardPrefabName = string.Format( _specialOfferSO.rewardPrefabNameTemplate, product.Source.ProductName );
				_rewards[i] = RewardsList.InstantiatePrefab( product, rewardPrefabName, _rewardElementsPlacement.positions[i] );
			}
		}

		if (_rewardsLayourGroup != null)
		{
			for (int i = 0; i < _layoutElements.Count; i++)
			{
				// DestroyImmediate removes the old items from the hierarchy at once, so the layout
				// built below in the same frame does not include them.
				DestroyImmediate(_layoutElements[i].gameObject);
			}
			_layoutElements.Clear();
			
			var otherProducts = RewardsList.GetNotCoinsReward(_specialOffer.ProductsPack);
			if (_rewardElementsPlacement == null) _rewards = new UIBaseProduct[otherProducts.Count];

			int j = 0;
			foreach (var product in otherProducts)
			{
				// With _usePlusPrefab, a plus object from "uibundle" goes before every product, so
				// products A and B become plus, A, plus, B.
				if ( _usePlusPrefab )
				{
					var plusPrefabName = string.Format(_specialOfferSO.rewardPrefabNameTemplate, "plus");
					var plusPrefab = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<GameObject>("uibundle", plusPrefabName, true);
					var plusObject = Instantiate( plusPrefab, _rewardsLayourGroup.transform, false );
					AssetReferenceUtils.LoadAssets( plusObject );
					_layoutElements.Add( plusObject );
				}
				
				var productPrefabName = string.Format(_specialOfferSO.rewardPrefabNameTemplate, product.Source.ProductName);
				var productObject = RewardsList.InstantiatePrefab(product, productPrefabName, _rewardsLayourGroup.transform);
				// A null result adds nothing for that product, while the plus object added before
				// it is kept.
				if (productObject != null)
				{
					_layoutElements.Add(productObject.gameObject);
					j++;
				}
			}

			// A UIControlledLayout on the group is cleared and given the items again in
			// _layoutElements order before the rebuild.
			UIControlledLayout componenet = _rewardsLayourGroup.GetComponent<UIControlledLayout>();			
			if ( componenet!=null) {
				componenet.Clear();
				for (int i = 0; i < _layoutElements.Count; i++) {
					var cell = _layoutElements [i].transform;
					componenet.AddChild (cell as RectTransform);
				}
			}
			_rewardsLayourGroup.RebuildLayout();
		}
	}
}
