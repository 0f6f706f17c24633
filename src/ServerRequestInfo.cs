/*
 * A server request tied to a product. Removing it goes through RequestsManager, and accepting it
 * goes through MessagesManager using the sender's id.
 */
using System;

public class ServerRequestInfo : RequestInfo
{
    public ServerRequestInfo(Products.Product product)
        : base(product)
    {
    }

    public int user;
    public string name;
    public string fbid;
    public int aid;
    public int count;
    public int productId;
    public bool isRequest;

    public override void Remove()
    {
        MonoSingleton<RequestsManager>.Instance.RemoveRequest(this);   
    }
    /// <summary>
    /// For requests, the same product and count are first sent back to the sender. The accept call
    /// runs in every case, and only it receives the callback.
    /// </summary>
    public virtual void Accept(Action<bool> callback)
    {
        string userId = user.ToString();
        if (isRequest)
        {
            SimpleMonoSingleton<MessagesManager>.Instance.SendRequest(userId, productId, false, count);
        }
        SimpleMonoSingleton<MessagesManager>.Instance.AcceptRequest(userId, productId, string.Empty, isRequest, callback);
    }
}
