/*
 * Out-of-moves window for seamless-animal levels. SetData rebuilds the task rows, skipping
 * negative targets. It then chooses the paid or free out-of-moves pack from the field's
 * freeAdditionalMoves flag and shows the child pack picked by the clamped fail number.
 * ButtonPlayAction depends on that stored index: it either spends the pack's coin price, applies
 * its products, reports analytics and refreshes the booster buttons, or opens the bank popup,
 * whose callback reopens this window. Both exit paths end the session, take three SeamlessAnimal
 * currency and leave the level; Exit also hides the HUD and sends the converted rewards.
 */
using System.Collections.Generic;
using System.Linq;
using Match3Engine;
using Match3Engine.Core.EventSystem;
using UnityEngine;

public class UISeamlessAnimalOutOfMovesWindow : UIOutOfMovesWindow
{
	public override UIOutOfMovesWindow SetData(List<CollectingTask> progress, int failNumber)
	{
		// SetData can run more than once on the same window, so rows from the previous call are
		// removed first.
		foreach (Transform obj in TaskItemsContainer)
			Destroy(obj.gameObject);

		foreach (var collectingTask in progress)
		{
			// Tasks with a negative target id get no row.
			if (collectingTask.TargetId < 0) continue;
			
			var uiCollectTaskInfo = Instantiate(TaskItemTemplate, TaskItemsContainer, false);
			uiCollectTaskInfo.GetComponent<UICollectTaskInfo>().SetIcon(collectingTask.TargetId);
			uiCollectTaskInfo.GetComponent<UICollectTaskInfo>().SetData(collectingTask.Collected, collectingTask.Need);
		} 
			


		// Product clones from the previous call are destroyed and both lists emptied, so only the
		// current pack's items are shown.
		for (int i = 0; i < m_UIProducts.Count; i++)
		{
			var productUI = m_UIProducts[i];
			Destroy(productUI.gameObject);
		}

		m_UIProducts.Clear();
		m_Pluses.Clear();

		m_ProductsPack =
			GameController.Instance.ProductPackStorage.GetPack<Products.NestedProductsPackWithPrice>(
				"OutOfMovesProducts");
		m_FreeProductsPack =
			GameController.Instance.ProductPackStorage.GetPack<Products.NestedProductsPackWithPrice>(
				"OutOfMovesFreeProducts");
		var currentPack = !FieldAssistant.main.fieldData.freeAdditionalMoves ? m_ProductsPack : m_FreeProductsPack;

		if (currentPack)
		{
			// failNumber counts from 1: a failNumber of 1 picks child 0, and with three children a
			// failNumber of 7 clamps to index 2. A failNumber of 0 or less also gives index 0.
			m_FailNumber = Mathf.Clamp(failNumber - 1, 0, currentPack.ChildPacks.Count - 1);
			var pack = currentPack.ChildPacks[m_FailNumber];
			for (int i = 0; i < pack.Products.Count; i++)
			{
				var product = pack.Products[i];
				UIBaseProduct productUIObj = product.Source.GetUI();
				// Products without a UI prefab get no icon but stay in the pack that is bought.
				if (!productUIObj) continue;
				UIBaseProduct productUI = this.InstantiateClone(productUIObj, BoostersContainer.transform, Sibling.SetAsLastSibling);
				productUI.Origin = product;
				m_UIProducts.Add(productUI);
			}

			// The FREE label replaces the price in FUE mode or when the price is zero.
			string cost = !fueMode && pack.Price != 0 ? pack.Price.ToString() : Language.Get(FREE, "Common");
			CoinsCount.text = cost;
			CoinsCountAd.text = cost;
		}

		// Turning the panel off and on again re-runs its enable logic after the new product
		// children are added.
		BoostersPanel.SetActive(false);
		BoostersPanel.SetActive(true);
		return this;
	}

	public override void ButtonPlayAction()
	{
		if (!IsWindowVisible() || !GameController.HasInstance)
			return;

		// Reads the same pack that SetData showed, free or paid.
		var currentPack = !FieldAssistant.main.fieldData.freeAdditionalMoves ? m_ProductsPack : m_FreeProductsPack;
		// m_FailNumber is the index SetData clamped, so the price charged is the one that was
		// displayed.
		var products = currentPack.ChildPacks[m_FailNumber];

		if (MonoSingleton<GameController>.Instance.TrySpendCoins(products.Price))
		{
			products.Use();

			AudioAssistant.Shot("Buy_Additional_Moves");

			MonoSingleton<AnalyticsController>.Instance.Call<IProductHandler>(x => x.ProductMovements(new DTOProduct()
			{
				productId = AnalyticsConstants.GS_PRODUCT_GOLD_ID, productName = "Coins",
				movement_source_type_id = products.SourceTypeId,
				movement_source_id = products.SourceId,
				product_action_id = AnalyticsConstants.GS_PRODUCT_ACITON_SPEND,
				amount = products.Price,
				priceCoins = products.Price,
				action = AnalyticsConstants.ProductMovementAction.Spend,
				triggerId = products.Key.ToString(),
				triggerSourceId = products.SourceId,
				product_balance = GameController.Instance.GetCurrency(SoftCurrencyType.Coins)
			}));
			
			// Moves analytics fire only when the pack contains a moves product.
			var movesProduct = products.Products.Find(x => x.Source is Products.Match3MovesSource);
			if (movesProduct != null)
			{
				movesProduct.Track(AnalyticsConstants.GS_PRODUCT_ACTION_BUY, products.Price);
                EventManager.Notify<IMovesHandler>(
                    x => x.BuyMovesDeal(products.Price, movesProduct.Count, AnalyticsConstants.GS_PRODUCT_ACTION_BUY));
			}

			MonoSingleton<HUDController>.Instance.hammerButton.Refresh();
			MonoSingleton<HUDController>.Instance.crossRocketButton.Refresh();
			MonoSingleton<HUDController>.Instance.gloveButton.Refresh();
			HUDController.HideAlice(false);
			CloseWindow(new PopupCallbackParameters()
			{
				CallbackType = PopupCallbackType.Accepted
			});
		}
		else
		{
			UIBankPopup uiBankPopup = MonoSingleton<UIMainController>.Instance.GetWindow<UIBankPopup>("BankPopup");
			// Copied to a local so the bank popup's callback reopens this window with the callback
			// it was opened with.
			var buyCallback = _callback;
			uiBankPopup.windowOpenType = UIBankPopup.WindowOpenType.UnintendedOpen;
			// The suffix is the 1-based fail number, so index 0 appends 1.
			string key = buySourceId.key + (m_FailNumber + 1);
			uiBankPopup.OpenPopup(buySourceTypeId, buySourceId, key, callback: x => {
				OpenPopup(buyCallback, false);
				HUDController.ShowAlice(false);
				}, queue: false);
			CloseWindow();
			HUDController.HideAlice(false);
		}
	}

	public override void Exit()
	{
		MonoSingleton<Match3AnalyiticsController>.Instance.EndMatch3(false, false);
		HUDController.HideHUD();
		SessionAssistant.main.EndSession();
		// Both exit paths take the same 3 SeamlessAnimal currency.
		GameController.Instance.TrySubstractCurrency(3, SoftCurrencyType.SeamlessAnimal);
		CloseWindow(new PopupCallbackParameters()
		{
			CallbackType = PopupCallbackType.Denied
		});
		// Rewards are sent after the window closes and before the level is quit.
		EventManager.Notify<ICoreTaskLogic>(x => x.SendRewardsAfterConvert(SessionAssistant.logic.Rewards));
		GameController.Instance.QuitMatch3Level();
	}
	
	protected override void ForceExit()
	{
		MonoSingleton<Match3AnalyiticsController>.Instance.EndMatch3(false, false);
		SessionAssistant.main.EndSession();
		GameController.Instance.TrySubstractCurrency(3, SoftCurrencyType.SeamlessAnimal);
		CloseWindow(new PopupCallbackParameters()
		{
			CallbackType = PopupCallbackType.Denied
		});
		GameController.Instance.QuitMatch3Level();
	}
}
