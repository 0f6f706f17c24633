/*
 * Fetches incoming gifts, requests and letters from the game server's social endpoints and mirrors
 * them into RequestsManager, and sends or accepts them for one or many recipients. GetGifts uses
 * the requested flag to block overlapping fetches, and OnGotGifts clears it. On success, the gifts
 * added by the previous fetch are removed from RequestsManager before the fresh list replaces
 * them. Each server entry becomes a request or letter object, tied to the product with the same
 * type id in the default pack. Listeners get the outcome through onGotGifts.
 */
using Products;
using SocialNetwork;
using System;
using System.Collections.Generic;
using UnityEngine;

public class MessagesManager : SimpleMonoSingleton<MessagesManager>
{
	public readonly static int LIVES_PRODUCT_ID = 2; 
	public Action<bool> onGotGifts;
	/// <summary>
	/// Set while an All call is in flight and cleared in OnGotGifts whatever the response status,
	/// so a failed fetch can be retried.
	/// </summary>
	private bool requested = false;

	public void GetGifts()
	{
		if (requested == false)
		{
			GameServer.Instance.SocialServer.All(OnGotGifts);
			requested = true;
		}
	}
	private List<RequestInfo> gifts = new List<RequestInfo>();
	/// <summary>
	/// Shared buffer for the single-recipient overloads: each call overwrites the previous
	/// recipient, and this same array instance is passed on to the array overloads.
	/// </summary>
	private string[] ONE_ELEMENT_ARRAY = new string[1];
	private void OnGotGifts(GiftsResponse response)
	{
		bool success = response.Status == GameServerResponseStatus.Ok;

		requested = false;
		if (success)
		{
			// Removes what the last successful fetch added, so RequestsManager does not hold
			// duplicates when the full list arrives again.
			if (gifts.Count > 0)
			{
				MonoSingleton<RequestsManager>.Instance.RemoveRequests(gifts);
				gifts.Clear();
			}
			for (int i = 0; i < response.data.Length; i++)
			{
				var item = GetRequestInfo(response.data[i]);
				if (item != null)
				{
					gifts.Add(item);
				}
			}
			MonoSingleton<RequestsManager>.Instance.AddRequests(gifts);
		}
		
		EventHelper.SafeCall(onGotGifts, success);
	}

	public void SendLetter(string to, string message, string[] args,bool isLetter, Action<bool> callBack = null)
	{
		ONE_ELEMENT_ARRAY[0] = to;
		SendLetter(ONE_ELEMENT_ARRAY, message, args,isLetter, callBack);
	}
	public void SendLetter(string[] to, string message, string[] args,bool isLetter, Action<bool> callBack = null)
	{
		var letterInfo = new ServerLetterInfo.BaseLetterInfo()
		{
			text = message,
			args = args,
			isLetter = isLetter,
		};

		// The letter body is serialized to JSON and sent in the message field; GetRequestInfo
		// parses it back from the same field.
		var jsonInfo = JsonUtility.ToJson(letterInfo);

		var sendMessageRequestData = new SendMessageData()
		{
			to = to,
			typeId = 0,
			amount = 0,
			requests = false,
			message = jsonInfo,
		};
		GameServer.Instance.SocialServer.Send(sendMessageRequestData, callBack);
	}

	public void SendRequest(string to, int typeId, bool requests, int amount = 1, Action<bool> callBack = null)
	{
		ONE_ELEMENT_ARRAY[0] = to;
		SendRequest(ONE_ELEMENT_ARRAY, typeId, requests, amount, callBack);
	}

	public void SendRequest(string[] to, int typeId, bool requests, int amount = 1, Action<bool> callBack = null)
	{
		var sendRequestRequestData = new SendRequestData()
		{
			to = to,
			typeId = typeId,
			requests = requests,
			amount = amount
		};
		GameServer.Instance.SocialServer.Send(sendRequestRequestData, callBack);
	}

	public void AcceptRequest(string to, int typeId, string message, bool requests, Action<bool> callBack = null)
	{
		ONE_ELEMENT_ARRAY[0] = to;

		AcceptRequest(ONE_ELEMENT_ARRAY, typeId, message, requests, callBack);
	}

	public void AcceptRequest(string[] to, int typeId, string message, bool requests, Action<bool> callBack = null)
	{
		var acceptRequestRequestData = new AcceptRequestData()
		{
			from = to,
			typeId = typeId,
			message = message,
			requests = requests
		};
		GameServer.Instance.SocialServer.Accept(acceptRequestRequestData, callBack);
	}

	public ServerRequestInfo GetRequestInfo(GiftsResponseData data)
	{
		var requestedProduct = GetRequestProductById(data.typeId);
		if (requestedProduct != null)
		{
			// The pack product is cloned from data.amount only when the counts differ. For
			// example, a pack count of 1 and an amount of 5 gives a clone, while equal counts
			// reuse the pack instance.
			if (requestedProduct.Count != data.amount)
			{
				requestedProduct = requestedProduct.Clone(data.amount);
			}
		}
		else Debug.LogErrorFormat("Product with ID [{0}] are null", data.typeId);

		// A non-empty message marks a letter and is parsed as BaseLetterInfo; otherwise a plain
		// request is built. A null product still produces an entry.
		if (string.IsNullOrEmpty(data.message) == false)
		{
			var letterInfo = JsonUtility.FromJson<ServerLetterInfo.BaseLetterInfo>(data.message);

			return new ServerLetterInfo(requestedProduct)
			{
				user = data.user,
				name = data.name,
				fbid = data.fbid,
				aid = data.aid,
				isRequest = data.isReq,
				info = letterInfo,
				message = data.message,
				productId = data.typeId,
				count = data.amount
			};
		}
		else
		{
			return new ServerRequestInfo(requestedProduct)
			{
				user = data.user,
				name = data.name,
				fbid = data.fbid,
				aid = data.aid,
				isRequest = data.isReq,
				productId = data.typeId,
				count = data.amount
			};
		}
	}

	public Product GetRequestProductById(int id)
	{
		return MonoSingleton<RequestsManager>.Instance
			.settings.DefaultPack.Products.Find(x => x.Source.ProductId == id);
	}

	public int GetIdByRequestProduct(Product product)
	{
		int idPackage = MonoSingleton<RequestsManager>.Instance.settings.DefaultPack.Products.FindIndex(x => x == product);
		if (idPackage > -1)
		{
			return MonoSingleton<RequestsManager>.Instance.settings.DefaultPack.Products[idPackage].Source.ProductId;
		}
		return -1;
	}

	public void UpdateMessagesCount(int messagesCount)
	{
		// A count mismatch with the cached list triggers a refetch, which GetGifts ignores if one
		// is already pending.
		if (gifts.Count != messagesCount)
		{
			GetGifts();
		}
	}
}
