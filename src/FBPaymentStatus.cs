/// <summary>
/// Where a Facebook Canvas payment is: granted on the client, reported to the server and waiting
/// for its answer, or consumed on the server.
/// </summary>
public enum FBPaymentStatus
{
    ConsumedOnClient,
    WaitingForServer,
    ConsumedOnServer
}
