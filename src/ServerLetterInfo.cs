/*
 * A server request shown as a letter; accepting it goes through MessagesManager, and removing it
 * only drops it from RequestsManager's live list.
 */
using System;
using Products;
using UnityEngine;

public class ServerLetterInfo : ServerRequestInfo
{
	public BaseLetterInfo info;
	public string message;

	public ServerLetterInfo(Product product) : base(product)
	{
	}

	public override void Remove()
	{
		MonoSingleton<RequestsManager>.Instance.RemoveRequest(this);
	}

	public override void Accept(Action<bool> callback)
	{
		string targetAdress = user.ToString();
		// For a request, a request for the same product and count is first sent back to user, then
		// the acceptance goes out with the callback.
		if (isRequest)
		{
			SimpleMonoSingleton<MessagesManager>.Instance.SendRequest(targetAdress, Product.Source.ProductId, false, Product.Count, null);
		}
		SimpleMonoSingleton<MessagesManager>.Instance.AcceptRequest(targetAdress, Product.Source.ProductId, message, isRequest, callback);
	}

	public class BaseLetterInfo
	{
		public string text;
		public string[] args;
		public bool isLetter;
	}
}
