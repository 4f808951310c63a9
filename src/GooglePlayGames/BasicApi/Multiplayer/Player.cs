namespace GooglePlayGames.BasicApi.Multiplayer
{
    /// <summary>
    ///   Person object that represents a player.
    /// </summary>
    public class Player : PlayGamesUserProfile
    {
        /// <summary>
        /// Internal, so only the plugin assembly creates these. It holds just the base profile
        /// fields.
        /// </summary>
        internal Player(string displayName, string playerId, string avatarUrl)
            : base(displayName, playerId, avatarUrl)
        {
        }
    }
}
