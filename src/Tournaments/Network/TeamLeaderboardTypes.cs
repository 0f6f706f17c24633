namespace Tournaments.Network
{
    /// <summary>
    /// Тип групп таблиц лидерок
    /// </summary>
    public enum TeamLeaderboardTypes
    {
        /// <summary>
        /// Общая таблица лидеров
        /// </summary>
        general,

        /// <summary>
        /// Таблица лидеров для игроков
        /// </summary>
        players,

        /// <summary>
        /// Таблица лидеров среди друзей
        /// </summary>
        friends
    }
}
