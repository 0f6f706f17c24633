/*
 * Helpers that turn JSON reward lists into product packs, separate a pack's coins product from the
 * rest, and create UI for a product. GetPack collects id and amount pairs, and the IAP settings
 * build the pack from them. The coin helpers classify a product by whether its source is a
 * currency source of coins type. InstantiatePrefab uses a named prefab from the "uibundle" asset
 * bundle when one exists, and otherwise the product source's own UI.
 */
using System;
using System.Linq;
using SimpleJSON;

public static class RewardsList
{
	public static Products.ProductsPack GetPack(JSONArray rewardsJSON)
	{
		System.Collections.Generic.List<RewardData> list = new System.Collections.Generic.List<RewardData>();
		for (int i = 0; i < rewardsJSON.Count; i++)
		{
			string type = (string)rewardsJSON[i]["id"];
			// int.Parse throws on a non-numeric amount, so one bad entry aborts the whole pack.
			int amount = int.Parse((string)rewardsJSON[i]["amount"]);
			list.Add(new RewardData
			{
				amount = amount,
				type = type
			});
		}
		return MonoSingleton<IapController>.Instance.settings.GetProductsPack(list);
	}

	public static Products.Product GetCoinsReward(this Products.ProductsPack Rewards)
	{
		for (int i = 0; (i < Rewards.Products.Count<Products.Product>()); i++)
		{
			Products.CurrencySource currencySource = Rewards.Products[i].Source as Products.CurrencySource;
			if (currencySource != null && currencySource.CurrencyType == SoftCurrencyType.Coins)
			{
				// Only the first coins product is returned; the result is null when there is none.
				return Rewards.Products[i];
			}
		}
		return null;
	}

	public static System.Collections.Generic.List<Products.Product> GetNotCoinsReward(this Products.ProductsPack ProductsPack)
	{
		// Keeps products whose source is not a currency source, as well as currency sources of any
		// kind other than coins.
		return ProductsPack.Products.Where((Products.Product x) => !(x.Source is Products.CurrencySource) || (x.Source as Products.CurrencySource).CurrencyType != SoftCurrencyType.Coins).ToList<Products.Product>();
	}

	public static UIBaseProduct InstantiatePrefab(Products.Product product, string prefabName, UnityEngine.Transform position)
	{
		UIBaseProduct uibaseProduct = null;
		UnityEngine.GameObject bundleAssetByName = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<UnityEngine.GameObject>("uibundle", prefabName, true);
		if (bundleAssetByName != null)
		{
			UnityEngine.GameObject gameObject = UnityEngine.Object.Instantiate<UnityEngine.GameObject>(bundleAssetByName, position, false);
			uibaseProduct = gameObject.GetComponent<UIBaseProduct>();
			// A bundle prefab without a UIBaseProduct stays instantiated but disabled, and the
			// method returns null without trying the source UI.
			if (uibaseProduct == null)
			{
				gameObject.SetActive(false);
			}
		}
		else
		{
			UIBaseProduct ui = product.Source.GetUI();
			if (ui != null)
			{
				uibaseProduct = UnityEngine.Object.Instantiate<UIBaseProduct>(ui, position, false);
			}
		}
		if (uibaseProduct != null)
		{
			// Origin is set on whichever path produced a component.
			uibaseProduct.Origin = product;
		}
		return uibaseProduct;
	}
}
