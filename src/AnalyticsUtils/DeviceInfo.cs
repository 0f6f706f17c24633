namespace AnalyticsUtils
{
    /// <summary>
    /// What the trackers are told about this install when the player enters the game: the game
    /// version, the player's server id and whether the server runs in test mode (1) or not (0).
    /// </summary>
    public class DeviceInfo
    {
        public readonly string version;
        public readonly string userId;
        public readonly int isTest;

        public DeviceInfo(string version, string userId, int isTest)
        {
            this.version = version;
            this.userId = userId;
            this.isTest = isTest;
        }
    }
}
