/*
 * Buys a product through the Facebook Canvas Pay dialog using its opengraph page URL. When the raw
 * result reports completed, it uses the product pack and records the money with the server.
 */
using Facebook.Unity;
using SimpleJSON;
using UnityEngine;

public static class FbPayments
{
	public static void BuyProduct(ProductItem data)
	{
		string baseURL = ConstantsNetwork.GetBaseURL();
		string url = baseURL + "opengraph/" + data.LocalProductData.ProductKey + ".html";
		Debug.Log(url);
		FB.Canvas.Pay(url, "purchaseitem", 1, null, null, null, null, null, delegate(IPayResult result)
		{
			if (!result.Cancelled && result.Error == null)
			{
				bool completed = false;
				JSONNode json = JSONNode.Parse(result.RawResult);
				JSONClass response = json["response"].AsObject;
				// Only an explicit completed status in the response counts. A cancel, an error or
				// any other status changes nothing.
				if (string.Compare(response["status"], "completed") == 0)
				{
					completed = true;
				}
				if (completed)
				{
					data.LocalProductData.ProductsPack.Use();
					float price = data.LocalProductData.Price;
					MonoSingleton<Assets.Scripts.Server.Server>.Instance.SaveMoney(data.LocalProductData.ProductKey, data.LocalProductData.Price, "USD", price.ToString());
				}
			}
		});
	}
}
