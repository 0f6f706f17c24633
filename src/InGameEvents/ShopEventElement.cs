/*
 * Purchasable item of a shop event. Buy stores the chosen price, starts the item's cutscene and
 * opens the customize shop popup for it. The popup's choice comes back through OnChoise, which
 * either completes the purchase or cancels. Completion charges the stored price and, only if that
 * succeeds, uses the attached product, reports analytics, marks the item bought and calls
 * OnBuyInvoke.
 */
using Assets.Scripts.Core;
using Products;
using Assets.Scripts.Cutscene;
using Assets.Scripts.Quests;
using Shop;
using UnityEngine;

namespace InGameEvents
{
	[CreateAssetMenu(menuName = "SpecialEvent/ShopEvent/ShopEventElement")]
	public class ShopEventElement : ShopItem
	{
		[ContextMenu("Buy")]
		public void TestBuy()
		{
			this.Buy(this.prices[0]);
		}

		[ContextMenu("GetKeyFromName")]
		public void GetKeyFromName()
		{
			// The key copied from the asset name is what ShopEventPart saves and matches on load.
			this.key = base.name;
		}

		public override void Buy(global::Price price)
		{
			// A purchase is ignored while a cutscene is running, because Buy starts one itself.
			if (ActionManager.Instance.IsRunning)
			{
				return;
			}
			MonoSingleton<StorageController>.Instance.SaveAll(false);
			this.m_Price = price;
			this.ShowCutsene();
			this.ShowPopup();
		}

		public override void ShowCutsene()
		{
			this.inProgress = true;
			UIQuestJournalWindow window = MonoSingleton<UIMainController>.Instance.GetWindow<UIQuestJournalWindow>("Journal", false);
			window.CloseWindow();
			ActionManager.Instance.ReadFromScriptableObject(this.cutsceneObject, new Quest(), true);
			ActionManager.Instance.DoStart();
		}

		public override void ShowPopup()
		{
			MonoSingleton<UIMainController>.Instance.AutoCloseAllWindow();
			UICustomizeBuildingShopWindow window = MonoSingleton<UIMainController>.Instance.GetWindow<UICustomizeBuildingShopWindow>(this.popupName, false);
			window.SetItem(this);
			window.OnChoise += this.OnChoise;
			window.OpenBuildingShopWindow(null);
		}

		public override void OnChoise(PopupCallbackType type)
		{
			this.inProgress = false;
			UICustomizeBuildingShopWindow window = MonoSingleton<UIMainController>.Instance.GetWindow<UICustomizeBuildingShopWindow>(this.popupName, false);
			// Unsubscribing before branching keeps a later opening of the same popup from calling
			// back into this item again.
			window.OnChoise -= this.OnChoise;
			if (type == PopupCallbackType.Accepted)
			{
				this.Complete();
			}
			else
			{
				this.Cancel();
			}
		}

		public override void Complete()
		{
			// If the charge fails, nothing happens: status stays unchanged and no product is used
			// and no analytics is sent.
			if (MonoSingleton<GameController>.Instance.TrySubstractCurrency(this.m_Price.value, this.m_Price.currencyType, false))
			{
				ProductsPack product = this.GetProduct();
				if (product != null)
				{
					product.Use();
				}
				this.TrackItem();
				this.status = Status.bought;
				this.OnBuyInvoke();
			}
		}

		public override string LocalizedShopItemName
		{
			get
			{
				return Language.Get(this.key, this.sheetName);
			}
		}

		public override void TrackItem()
		{
			base.TrackItem();
			MonoSingleton<AnalyticsController>.Instance.Call<IProductHandler>(delegate(IProductHandler x)
			{
				// Always reports the first configured price, not the one stored by Buy. priceCoins
				// carries that value only when its currency is coins; otherwise it is 0.
				x.ProductMovements(new DTOProduct
				{
					productId = (int)this.prices[0].currencyType,
					productName = this.prices[0].currencyType.ToString(),
					movement_source_type_id = this.buySourceTypeId.value,
					movement_source_id = this.buySourceId.key,
					product_action_id = 16,
					amount = this.prices[0].value,
					priceCoins = ((this.prices[0].currencyType != SoftCurrencyType.Coins) ? 0 : this.prices[0].value),
					action = AnalyticsConstants.ProductMovementAction.Spend,
					triggerId = this.key,
					triggerSourceId = this.buySourceId.key,
					product_balance = MonoSingleton<GameController>.Instance.GetCurrency(this.prices[0].currencyType)
				});
			});
		}

		protected bool inProgress;

		public string sheetName = "Buildings";
	}
}
