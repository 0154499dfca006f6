using System;

namespace GoogleMobileAds.Common
{
    // Defines the ad loader interface for ad formats.
    public interface IAdLoaderClient
    {
        /// <summary>
        /// Subscribe to both events before calling LoadAd, so neither outcome is missed.
        /// </summary>
        event EventHandler<GoogleMobileAds.Api.AdFailedToLoadEventArgs> OnAdFailedToLoad;

        event EventHandler<GoogleMobileAds.Api.CustomNativeEventArgs>
            OnCustomNativeTemplateAdLoaded;

        void LoadAd(GoogleMobileAds.Api.AdRequest request);
    }
}
