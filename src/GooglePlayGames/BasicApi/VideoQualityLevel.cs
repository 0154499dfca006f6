namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// The known resolution from 480P to 4k.
    /// See <a href="https://developers.google.com/games/services/android/videoconfiguration">https://developers.google.com/games/services/android/videoconfiguration</a>
    /// </summary>
    public enum VideoQualityLevel
    {
        /// <summary>
        /// -1 is outside the scale. The known levels rise from 0 to 3 as resolution grows, so
        /// ordered comparisons hold among them.
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// 480P standard quality.
        /// </summary>
        SD = 0,

        /// <summary>
        /// 720P
        /// </summary>
        HD = 1,

        /// <summary>
        /// 1080P
        /// </summary>
        XHD = 2,

        /// <summary>
        /// 4k
        /// </summary>
        FullHD = 3
    } // VideoQualityLevel
} // namespace GooglePlayGames.BasicApi
