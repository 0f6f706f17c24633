namespace GooglePlayGames.BasicApi.Multiplayer
{
    /// <summary>
    /// A multiplayer participant.
    /// </summary>
    public class Player : PlayGamesUserProfile
    {
        /// <summary>
        /// Initializes internal data for test purposes. Not meant to be used by developers.
        /// </summary>
        /// <param name="displayName">Display name.</param>
        /// <param name="playerId">Player identifier.</param>
        /// <param name="avatarUrl">Avatar URL.</param>
        internal Player(string displayName, string playerId, string avatarUrl) : base(displayName, playerId, avatarUrl)
        {
        }
    }
}
