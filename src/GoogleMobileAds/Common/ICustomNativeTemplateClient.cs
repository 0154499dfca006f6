using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
    // Defines the CustomNativeTemplateAd interface available to all native formats.
    public interface ICustomNativeTemplateClient
    {
        string GetTemplateId();

        /// <summary>
        /// Keys come from GetAvailableAssetNames.
        /// </summary>
        byte[] GetImageByteArray(string key);

        List<string> GetAvailableAssetNames();

        string GetText(string key);

        void PerformClick(string assetName);

        /// <summary>
        /// Call this when the ad is shown, apart from clicks sent through PerformClick.
        /// </summary>
        void RecordImpression();
    }
}
