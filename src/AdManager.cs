/*
 * Loads and shows AdMob interstitial and rewarded video ads, and reports each rewarded outcome to
 * GameManager.main. Start initializes the SDK, creates the interstitial, hooks both ads' events
 * and calls Load; after that, every close, leave-app or reward event calls Load again.
 * PlayRewarded stores the requested reward in rewardFor so that the callbacks can pass it back.
 * The rewarded flag links OnRewarded to the close event that follows it.
 */
using UnityEngine;
using GoogleMobileAds;
using GoogleMobileAds.Api;

public class AdManager : MonoBehaviour {

    /// <summary>
    /// Set by the first instance's Awake. Later instances leave it pointing at the first one.
    /// </summary>
    public static AdManager main = null;

	private InterstitialAd AdmobVideo;
    private RewardBasedVideoAd AdmobRewardVideo;

    /// <summary>
    /// Cleared by each Load and set by the rewarded ad's loaded event, so true means the latest
    /// request has finished loading.
    /// </summary>
    public bool isRewardLoaded;

    private float BannerTimer = 60;

    /// <summary>
    /// Held until the next PlayRewarded and passed to GameManager on both success and failure.
    /// </summary>
    public RewardFor rewardFor;

    /// <summary>
    /// Set by OnRewarded so that the close which follows does not also report a failure.
    /// </summary>
    private bool rewarded;

    // Use this for initialization
    public void Awake()
    {
        if (main == null)
            main = this;
    }
   


    public void Start () {
        
        string AdmobId = "ADMOB_APP_ID_PLACEHOLDER";


        MobileAds.Initialize(AdmobId);

        AdmobVideo = new InterstitialAd("ADMOB_INTERSTITIAL_UNIT_ID_PLACEHOLDER");

        // Closing or leaving the app call Load, which re-requests both the interstitial and the
        // rewarded ad; a failed load re-requests only the ad that failed.
        AdmobVideo.OnAdClosed += VideoStop;
        AdmobVideo.OnAdLeavingApplication += VideoStop;
        AdmobVideo.OnAdFailedToLoad += VideoFailed;


        AdmobRewardVideo = RewardBasedVideoAd.Instance;

        AdmobRewardVideo.OnAdFailedToLoad += RewardFailed;
        AdmobRewardVideo.OnAdClosed += OnRewardedFail;
        AdmobRewardVideo.OnAdLeavingApplication += OnRewardedFail;
        AdmobRewardVideo.OnAdRewarded += OnRewarded;
        AdmobRewardVideo.OnAdLoaded += OnRewardLoaded;



        Load();

        

    }

    public void Load()
    {
        try
        {
            // Cleared before the request goes out, so a load event from an earlier request cannot
            // already count.
            isRewardLoaded = false;
            AdRequest request = new AdRequest.Builder().Build();
            request.Keywords.Add("racing");
            request.Keywords.Add("game");
            request.Keywords.Add("cars");
            AdmobVideo.LoadAd(request);

            AdRequest requestReward = new AdRequest.Builder().Build();
            AdmobRewardVideo.LoadAd(requestReward, "ADMOB_REWARDED_UNIT_ID_PLACEHOLDER");
        }
        catch (System.Exception ex)
        {

        }
        
    }

    public void PlayVideo()
    {

        if (AdmobVideo.IsLoaded())
        {
            AdmobVideo.Show();
        }
    }


    public void PlayRewarded(RewardFor reward)
    {
        // Stored even when nothing is loaded. In that case no ad shows and no callback reports
        // this reward.
        rewardFor = reward;
        try
        {
            if (AdmobRewardVideo.IsLoaded())
            {
                AdmobRewardVideo.Show();
            }
        }
        catch (System.Exception ex)
        {

        }
    }

    void VideoStop(object sender, System.EventArgs args)
    {
        Load();
    }

    void VideoFailed(object sender, AdFailedToLoadEventArgs args)
    {
        // Retries at once with a plain request that carries none of the keywords Load adds.
        AdmobVideo.LoadAd(new AdRequest.Builder().Build());
    }

    void RewardFailed(object sender, AdFailedToLoadEventArgs args)
    {
        AdmobRewardVideo.LoadAd(new AdRequest.Builder().Build(), "ADMOB_REWARDED_UNIT_ID_PLACEHOLDER");
    }

    void OnRewarded(object sender, Reward args)
    {
        // The game is told first, then ads are reloaded. The close that follows a reward is not a
        // failure.
        rewarded = true;
        GameManager.main.OnAdRewarded(true, rewardFor);
        VideoStop(sender, args);

    }

    void OnRewardedFail(object sender, System.EventArgs args)
    {
        // Reward then close: OnRewarded reports true and sets the flag, so this reports nothing,
        // clears the flag and reloads. A close without a reward reports false.
        if (!rewarded) GameManager.main.OnAdRewarded(false, rewardFor);
        rewarded = false;
        VideoStop(sender, args);
    }

    void OnRewardLoaded(object sender, System.EventArgs args)
    {
        isRewardLoaded = true;
    }



    // The rewarded ad is shared, so a destroyed manager must stop receiving its callbacks.
    void OnDestroy()
    {
        RewardBasedVideoAd.Instance.OnAdFailedToLoad -= RewardFailed;
        RewardBasedVideoAd.Instance.OnAdClosed -= OnRewardedFail;
        RewardBasedVideoAd.Instance.OnAdLeavingApplication -= OnRewardedFail;
        RewardBasedVideoAd.Instance.OnAdRewarded -= OnRewarded;
        RewardBasedVideoAd.Instance.OnAdLoaded -= OnRewardLoaded;
    }

    // Update is called once per frame
    public void Update () {

        // Counts down by frame time and restarts at 60 once it reaches zero.
        BannerTimer -= Time.deltaTime;

        if (BannerTimer <= 0)
        {
            BannerTimer = 60;

        }

    }


   
}
