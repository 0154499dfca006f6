namespace GooglePlayGames.BasicApi
{
    public enum VideoCaptureMode
    {
        /// <summary>
        /// -1 lies below the valid modes, so a value of 0 or more marks a known mode.
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// Save the video to a file.
        /// </summary>
        File = 0,

        /// <summary>
        /// Stream the video to YouTube.
        /// </summary>
        Stream = 1
    }
}
