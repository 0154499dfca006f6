namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// The social cluster of public vs. social leaderboards to return in a leaderboard query.
    /// </summary>
    public enum LeaderboardCollection
    {
        /// <summary>
        /// X Return leaderboards using the public scopeset.
        /// </summary>
        Public = 1,

        /// <summary>
        /// X Return leaderboards using the social scopeset
        /// </summary>
        Social = 2
    }
}
