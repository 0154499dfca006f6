namespace GooglePlayGames.BasicApi.Events
{
    // Events have two visibility states: Revealed and Hidden.
    public enum EventVisibility
    {
        /// <summary>
        /// Indicates that the event should not be shown in the UI.
        /// </summary>
        Hidden = 1,

        /// <summary>
        /// Indicates that the event should be shown in the UI.
        /// </summary>
        Revealed = 2
    }
}
