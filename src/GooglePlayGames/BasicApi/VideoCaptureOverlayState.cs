namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// State of the VideoCapture.
    /// </summary>
    public enum VideoCaptureOverlayState
    {
        /// <summary>
        /// When we don't know the overlay state.
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// Overlay is visible, capturing has not started.
        /// </summary>
        Shown = 1,

        /// <summary>
        /// Overlay is indicating that capturing has started.
        /// </summary>
        Started = 2,

        /// <summary>
        /// Capturing has stopped, but the user has not finished
        /// interacting with the overlay.
        /// </summary>
        Stopped = 3,

        /// <summary>
        /// Capturing has stopped, and the user is done interacting
        /// with the overlay.
        /// </summary>
        Dismissed = 4
    } // VideoCapture state.
} // namespace GooglePlayGames.BasicApi
