namespace GooglePlayGames.BasicApi
{
    public enum DataSource
    {
        /// <summary>
        /// Reads the cache entry dependent upon network availability.
        /// </summary>
        ReadCacheOrNetwork = 0,

        /// <summary>
        /// Reads only from the network.
        /// </summary>
        ReadNetworkOnly = 1
    }
}
