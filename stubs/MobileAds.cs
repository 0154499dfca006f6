// Stand-in for the Mobile Ads service: ads load at once; Show plays the ad to its end. A
// rewarded ad raises OnAdRewarded then OnAdClosed, as the real service does; a test can make the
// next one close early. An interstitial raises OnAdClosed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdFailedToLoadEventArgs : EventArgs { public string Message; }
    public class CustomNativeEventArgs : EventArgs { }
    public class Reward : EventArgs { public string Type; public double Amount; }

    public class AdRequest
    {
        public HashSet<string> Keywords { get; } = new HashSet<string>();

        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public static class MobileAds
    {
        public static void Initialize(string appId) => Debug.Log("[ads] initialized");
    }

    public class InterstitialAd
    {
        bool loaded;
        public event EventHandler<EventArgs> OnAdLoaded, OnAdClosed, OnAdLeavingApplication;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Debug.Log("[ads] interstitial shown");
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class RewardBasedVideoAd
    {
        public static RewardBasedVideoAd Instance { get; private set; } = new RewardBasedVideoAd();
        /// <summary>Test call: the next rewarded ad is closed before its end.</summary>
        public static bool CloseNextEarly;
        bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded, OnAdClosed, OnAdLeavingApplication;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<Reward> OnAdRewarded;

        internal static void Reset() { Instance = new RewardBasedVideoAd(); CloseNextEarly = false; }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            bool early = CloseNextEarly;
            CloseNextEarly = false;
            Debug.Log(early ? "[ads] rewarded ad closed early" : "[ads] rewarded ad watched");
            if (!early) OnAdRewarded?.Invoke(this, new Reward { Type = "reward", Amount = 1 });
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
