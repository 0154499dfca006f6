namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// The data span to return in a leaderboard query.
    /// </summary>
    public enum LeaderboardStart
    {
        /// <summary>
        /// Return leaderboard scores starting from the top of the leaderboard.
        /// </summary>
        TopScores = 1,

        /// <summary>
        /// Return leaderboard scores centered around the players score.
        /// </summary>
        PlayerCentered = 2
    }
}
