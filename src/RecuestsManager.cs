/*
 * Keeps the player's pending pack requests in two lists: requestsToSave holds the serializable
 * pack key and product id pairs, and requests holds the live RequestInfo objects built from them.
 * FillRequests rebuilds the live list once from saved data, dropping entries whose pack or product
 * can no longer be found in the settings loaded by Init, so Init must run first. AddPackRequest
 * appends to both lists, and PackRequestInfo.Remove takes its matching saved entry out before
 * removing itself from the live list. The add and remove methods report the new live count through
 * OnAddRequest; FillRequests does not.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Products;
using UnityEngine;

public class PackRequestInfo : RequestInfo
{
	public PackRequestInfo(Product product) : base(product)
	{

	}

	public override void Remove()
	{
		// Only the first saved entry with the same pack key and product id is removed, so
		// duplicates of one product leave the others in place.
		int index = MonoSingleton<RequestsManager>.Instance.requestsToSave
			.FindIndex(x => x.pack.Equals(Product.ParentProductsPack.Key) && x.prod.Equals(Product.Source.Id));
		if(index >= 0)
			MonoSingleton<RequestsManager>.Instance.requestsToSave.RemoveAt(index);
		MonoSingleton<RequestsManager>.Instance.RemoveRequest(this);
	}
}

public abstract class RequestInfo
{
	public Product Product;

	public abstract void Remove();

	public RequestInfo(Product product)
	{
		Product = product;
	}
}

public class RequestsManager : MonoSingleton<RequestsManager>
{
	public const string PATH_REQUEST_SETTINGS = "RequestsSettings";
	[NonSerialized]
	public RequestsSettings settings;
	public UnityEngine.Events.UnityAction<int> OnAddRequest;
	public bool isFilled;
	[HideInInspector]
	public List<RequestData.SRequest> requestsToSave = new List<RequestData.SRequest>();
	public List<RequestInfo> requests = new List<RequestInfo>();

	public void FillRequests(List<RequestData.SRequest> requestsData)
	{
		if (!isFilled)
		{
			// This keeps the caller's list itself rather than a copy, so the removals and rewrites
			// below change that list too.
			requestsToSave = requestsData;
			// Walks backwards so RemoveAt on the current index does not shift entries still to be
			// visited; as a result, live requests are added in reverse of the saved order.
			for (int index = requestsToSave.Count - 1; index > -1; index--)
			{
				var data = requestsToSave[index];
				WeightedProductsPack oldPack =
					settings.OldPacks.Find(x => x.Key.Equals(data.pack));
				if (oldPack)
				{
					WeightedProduct product = oldPack.WeightedProducts.Find(
						x => x.Source.Id.Equals(data.prod));

					if (product == null)
					{
						// When the saved id is no longer in the pack, a stored index inside the
						// pack's range picks a replacement: index 2 in a pack of 5 takes the third
						// product.
						if (data.index > -1 && oldPack.WeightedProducts.Count > data.index)
						{
							product = oldPack.WeightedProducts[requestsToSave[index].index];
							// The entry is rewritten to the new id with index reset to 0 and
							// stored back in its slot, so a later load that again misses the id
							// falls back to the first product.
							data.prod = product.Source.Id;
							data.index = 0;
							requestsToSave[index] = data;
						}
					}

					if (product != null)
					{
						PackRequestInfo info = new PackRequestInfo(product);

						requests.Add(info);
					}
					else
					{
						// Entries that resolve to no product, or whose pack key is missing from
						// OldPacks, are dropped from the saved list.
						requestsToSave.RemoveAt(index);
					}

				}
				else
				{
					requestsToSave.RemoveAt(index);
				}
			}

			// Once set, later calls do nothing, even with different data.
			isFilled = true;
		}
	}

	protected override void Init()
	{
		base.Init();
		// The cast yields null if the loaded asset is not a RequestsSettings, and FillRequests
		// relies on settings being set.
		settings = MonoSingleton<AssetBundlesLoader>.Instance.GetSettingsAsset<ScriptableObject>("settings", null,
			PATH_REQUEST_SETTINGS, "asset") as RequestsSettings;
	}

	public void AddPackRequest(Product product)
	{
		if(product == null)
			return;

		// Without a parent pack there is no key to save, so the product is logged and ignored.
		if (product.ParentProductsPack == null)
		{
			Debug.LogException(new System.Exception(product.Source.Id+" product.ParentProductsPack are null"));
			return;
		}
		
		RequestData.SRequest requestData = new RequestData.SRequest()
		{
			pack = product.ParentProductsPack.Key,
			prod = product.Source.Id
		};
		requestsToSave.Add(requestData);

		var packRequest = new PackRequestInfo(product);
		requests.Add(packRequest);

		RequestsCountNotify();
	}

	public void RemoveRequest(RequestInfo requestInfo)
	{
		if (requestInfo != null)
		{
			requests.Remove(requestInfo);
			RequestsCountNotify();
		}
	}

	public void AddRequests(List<RequestInfo> info)
	{
		requests.AddRange(info);
		RequestsCountNotify();
	}

	public void RemoveRequests(List<RequestInfo> info)
	{
		// Removes the first occurrence of each given item; requestsToSave is left unchanged.
		for (int i = info.Count, index = 0; index < i; index++) requests.Remove(info[index]);
		RequestsCountNotify();
	}

	public void RequestsCountNotify()
	{
		EventHelper.SafeCall(OnAddRequest, requests.Count);
	}
}
