namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Unknown is 0, so it is the default.
    /// </summary>
    public enum Gender
    {
        Unknown,
        Male,
        Female,
    }

    /// <summary>
    /// Name of native templates that have been added to the Google AdMob backend.
    /// </summary>
    public enum NativeAdType
    {
        CustomTemplate,
    }
}
