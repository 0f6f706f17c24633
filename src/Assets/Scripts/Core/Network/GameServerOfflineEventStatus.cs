namespace Assets.Scripts.Core.Network
{
    /// <summary>
    /// Whether an offline event still waits in its pack or has been sent to the server.
    /// </summary>
    public enum GameServerOfflineEventStatus
    {
        Waiting,
        Sent
    }
}
