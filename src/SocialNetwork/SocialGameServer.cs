/*
 * Client for the gifts_v2 server methods. Each public call wraps its payload and a typed callback
 * in a GameServerPostRequest and hands it to the injected IServer. Send and Accept turn the
 * response status into a bool, true only for Ok, while All and List return the raw GiftsResponse.
 * The Serializable classes below are the JSON payload and response shapes.
 */
using System;
using UnityEngine;

namespace SocialNetwork
{
	class SocialGameServerConstants
	{
		public const string GIFTS_ALL = "gifts_v2.all";
		public const string GIFTS_SEND = "gifts_v2.send";
		public const string GIFTS_ACCEPT = "gifts_v2.accept";
		public const string GIFTS_LIST = "gifts_v2.list";
	}

	public class SocialGameServer
	{
		public SocialGameServer(IServer api)
		{
			Server = api;
		}

		IServer Server { get; set; }

		public void All(Action<GiftsResponse> callback)
		{
			// No payload is sent, so the request data is null.
			Request<AllRequestData, GiftsResponse>(null, SocialGameServerConstants.GIFTS_ALL, callback);
		}

		public void List(ListRequestData requestData, Action<GiftsResponse> callback)
		{
			// Log is combined into the callback, so every List response is also written to the
			// console as JSON; with a null callback only Log runs.
			Request<ListRequestData, GiftsResponse>(requestData, SocialGameServerConstants.GIFTS_LIST, callback + Log);
		}

		public void Send(SendRequestData requestData, Action<bool> callback)
		{
			Action<BaseServerResponse> action = null;
			// Without a callback the request is still posted, with a null response handler.
			if (callback != null)
			{
				action = x => callback(x.Status == GameServerResponseStatus.Ok);
			}
			Request<SendRequestData, BaseServerResponse>(requestData, SocialGameServerConstants.GIFTS_SEND, action);
		}

		public void Accept(AcceptRequestData requestData, Action<bool> callback)
		{
			Action<BaseServerResponse> action = null;
			if (callback != null)
			{
				action = x => callback(x.Status == GameServerResponseStatus.Ok);
			}
			Request<AcceptRequestData, BaseServerResponse>(requestData, SocialGameServerConstants.GIFTS_ACCEPT, action);
		}

		void Request<TReq, TResp>(TReq requestData, string path, Action<TResp> callback) where TResp : BaseServerResponse, new()
		{

			var data = new GameServerPostRequest<TReq, TResp>()
			{
				path = path,
				postData = requestData,
				callback = callback
			};

			Server.Post(data);
		}

		void Log<T>(T obj)
		{
			Debug.Log(JsonUtility.ToJson(obj));
		}
	}

	[Serializable]
	public class GiftsResponse : GameServerResponse<GiftsResponseData[]>
	{
	}

	[Serializable]
	public class GiftsResponseData
	{
		public int user;
		public string name;
		public string fbid;
		public int aid;
		public string message;

		public int typeId;
		public int amount;
		public bool isReq;

		public long date;
	}

	[Serializable]
	public class AllRequestData : JSONUtilityData
	{
	}

	[Serializable]
	public class ListRequestData : JSONUtilityData
	{
		public bool requests;
	}

	[Serializable]
	public class SendRequestData : JSONUtilityData
	{
		public string[] to;
		public int typeId;
		public int amount;
		public bool requests;
	}

	[Serializable]
	public class SendMessageData : SendRequestData
	{
		public string message;
	}

	[Serializable]
	public class AcceptRequestData : JSONUtilityData
	{
		public string[] from;
		public int typeId;
		public string message;
		public bool requests;
	}
}
