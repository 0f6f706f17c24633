namespace Assets.Scripts.Core.Network
{
    /// <summary>
    /// The kinds of offline analytics events. The first ten go over the wire under the names that
    /// GameServerOfflineEvent.type maps them to (CONNECT, LOGIN, ... USER_PROFILE), in this order.
    /// </summary>
    public enum GameServerOfflineEventType
    {
        Connect,
        Login,
        SetLevel,
        Disconnect,
        SendTransaction,
        TransactionResult,
        ProgressStart,
        ProgressFinish,
        ProductMovements,
        UserProfile,
        FTUETutorialLevelComplete
    }
}
