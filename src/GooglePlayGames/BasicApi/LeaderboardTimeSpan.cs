namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// The data span to return in a leaderboard query.
    /// </summary>
    public enum LeaderboardTimeSpan
    {
        /// <summary>
        /// Return scores for the past day. 
        /// </summary>
        Daily = 1,

        /// <summary>
        /// Return scores for the past week.
        /// </summary>
        Weekly = 2,

        /// <summary>
        /// Return scores for all time.
        /// </summary>
        AllTime = 3
    }
}
