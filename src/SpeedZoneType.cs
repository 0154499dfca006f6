public enum SpeedZoneType
{
    /// <summary>
    /// Boost is 0, so a new zone field defaults to Boost.
    /// </summary>
    Boost,
    Stop
}
