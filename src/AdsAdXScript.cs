/*
 * Loads and shows Google Mobile Ads banner, interstitial and rewarded ads for an ad exchange
 * through one persistent object, and forwards their events to AdsController.instance. Awake sets
 * up the singleton, assigns the unit ids and starts the first rewarded load. Banner and
 * interstitial loads wait until ShowBanner or LoadInterstitial is called. A show call that finds
 * nothing ready starts a load instead, and the interstitial reloads after every close, so a later
 * show call can succeed. AdsController must exist before these ad events fire, because their
 * handlers call it directly.
 */
using UnityEngine;
using UnityEngine.UI;
using GoogleMobileAds.Api;
using System;

public class AdsAdXScript : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake. Later copies destroy themselves, so this points at the object that
    /// survives scene loads.
    /// </summary>
    public static AdsAdXScript instance;

    InterstitialAd interstitialAdView;

    BannerView bannerAdView;

    [HideInInspector]
    public RewardBasedVideoAd _rewardedAds;

    /// <summary>
    /// Shared by all three formats. Each load builds a new empty request just before using it.
    /// </summary>
    AdRequest request;

    /// <summary>
    /// True only between an interstitial loaded event and the next show or reload. ShowInterstitial
    /// checks this flag instead of asking the ad.
    /// </summary>
    internal bool isLoadedInterstitial;

    bool isLog;

    string idBanner = string.Empty;
    string idInterstitial = string.Empty;
    string idRewarded = string.Empty;

    private void Awake()
    {
        // A second copy, for example from reloading a scene that contains this object, is removed
        // before it subscribes to anything, so callbacks are registered only once.
        if (instance)
        {
            DestroyImmediate(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        instance = this;

        idRewarded = "/YOUR_NETWORK_CODE/YOUR_ADX_REWARDED_AD_UNIT_ID";
        LoadRewardedVideo();
        // The ids start empty, so on the first Awake this always assigns the defaults. A later
        // SetId call replaces them.
        if (string.IsNullOrEmpty(idBanner) || string.IsNullOrEmpty(idInterstitial))
        {
            SetId("/YOUR_NETWORK_CODE/YOUR_ADX_BANNER_AD_UNIT_ID", "/YOUR_NETWORK_CODE/YOUR_ADX_INTERSTITIAL_AD_UNIT_ID");
        }
    }
    /// <summary>
    /// Frees the native banner and interstitial views. The rewarded ad is the plugin's shared
    /// instance and is not destroyed here.
    /// </summary>
    private void OnApplicationQuit()
    {
        if (interstitialAdView != null)
            interstitialAdView.Destroy();

        if (bannerAdView != null)
            bannerAdView.Destroy();
    }
    /// <summary>
    /// Only stores the ids. Ads that already exist keep their old id until LoadInterstitial or
    /// ShowBanner rebuilds them.
    /// </summary>
    public void SetId(string _banner, string _inters)
    {
        if (isLog) Debug.Log("Ads AdX banner: " + _banner + " | inters: " + _inters);
        idBanner = _banner;
        idInterstitial = _inters;
    }

    #region Interstitial
    public void LoadInterstitial()
    {
        if (isLog) Debug.Log("Ads Adx load inters");
        Debug.Log(idInterstitial + " ID Inter");

        // Cleared first so that ShowInterstitial cannot show an ad that is being replaced.
        isLoadedInterstitial = false;
        if (interstitialAdView != null)
        {
            interstitialAdView.Destroy();
        }
        // A new ad object is created for each load because the previous one was destroyed.
        // Handlers are attached before LoadAd so that the loaded event is not missed.
        interstitialAdView = new InterstitialAd(idInterstitial);
        interstitialAdView.OnAdLoaded += interstitial_AdLoaded;
        interstitialAdView.OnAdClosed += interstitial_AdClosed;
        interstitialAdView.OnAdOpening += interstitial_OnAdOpening;
        request = new AdRequest.Builder().Build();
        interstitialAdView.LoadAd(request);
    }

    public void ShowInterstitial()
    {
        if (isLog) Debug.Log("Ads AdX show inters");
        if (isLoadedInterstitial)
        {
            interstitialAdView.Show();
            isLoadedInterstitial = false;
        }
        else
            LoadInterstitial();
    }

    void interstitial_OnAdOpening(object sender, EventArgs e)
    {
        AdsController.instance._OnInterstitialOpening();
    }

    void interstitial_AdClosed(object sender, EventArgs e)
    {
        // Starts the next load before notifying the controller, so an ad is on its way for the
        // next ShowInterstitial.
        LoadInterstitial();
        AdsController.instance._OnInterstitialClosed();
    }

    void interstitial_AdLoaded(object sender, EventArgs e)
    {
        isLoadedInterstitial = true;
        AdsController.instance._OnInterstitialLoaded();
    }
    #endregion

    #region Banner
    public void ShowBanner()
    {
        if (isLog) Debug.Log("Ads AdX show banner");
        Debug.Log(idBanner + " ID banner");
        if (bannerAdView != null)
        {
            bannerAdView.Destroy();
        }
        // Rebuilds the banner on every call. It is placed at the bottom but appears only if the
        // loaded handler calls Show.
        bannerAdView = new BannerView(idBanner, AdSize.SmartBanner, AdPosition.Bottom);
        request = new AdRequest.Builder().Build();
        bannerAdView.OnAdLoaded += bannerAdView_OnAdLoaded;
        bannerAdView.OnAdFailedToLoad += bannerAdView_OnAdFailedToLoad;
        bannerAdView.OnAdOpening += bannerAdView_OnAdOpening;


        bannerAdView.LoadAd(request);
    }

    public void HideBanner()
    {
        if (isLog) Debug.Log("Ads AdX hide banner");
        if (bannerAdView != null)
        {
            AdsController.instance.isShowAdX = false;
            bannerAdView.Hide();
        }
    }

    void bannerAdView_OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        AdsController.instance.isShowAdX = false;
        AdsController.instance._OnBannerLoadFailed();
        Debug.Log("BannerLoadFail");
    }

    void bannerAdView_OnAdLoaded(object sender, EventArgs args)
    {
        // With isShowBanner true and isShowBannerFAN false, the banner is shown and isShowAdX is
        // set. With isShowBanner false, the banner is hidden. With both flags true, nothing is
        // shown or hidden and isShowAdX keeps its value.
        if (AdsController.instance.isShowBanner)
        {
            if (!AdsController.instance.isShowBannerFAN)
            {
                AdsController.instance.isShowAdX = true;
                bannerAdView.Show();
            }
            Debug.Log("BannerLoadSuc");
        }
        else
        {
            bannerAdView.Hide();
            Debug.Log("BannerLoadFail1");
        }
    }

    void bannerAdView_OnAdOpening(object sender, EventArgs e)
    {
    }
    #endregion

    #region RewardedVideo

    private void LoadRewardedVideo()
    {
        if (isLog) Debug.Log("Ads AdX load rewarded");
        Debug.Log(idRewarded + " ID rewarded");
        // RewardBasedVideoAd.Instance is shared, so the handlers subscribe only on the first call.
        // Later calls just request another ad.
        if (_rewardedAds == null)
        {
            _rewardedAds = RewardBasedVideoAd.Instance;
            _rewardedAds.OnAdRewarded += _rewardedAds_OnAdRewarded;
            _rewardedAds.OnAdLoaded += _rewardedAds_OnAdLoaded;
            _rewardedAds.OnAdFailedToLoad += _rewardedAds_OnAdFailedToLoad;
        }
        request = new AdRequest.Builder().Build();
        _rewardedAds.LoadAd(request, idRewarded);
    }

    private void _rewardedAds_OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        if (isLog) Debug.Log("Ads AdX load failed rewarded");
    }

    private void _rewardedAds_OnAdLoaded(object sender, EventArgs e)
    {
        if (isLog) Debug.Log("Ads AdX loaded rewarded");
    }

    /// <summary>
    /// The reward's amount and type are ignored. Only completion is reported to the controller.
    /// </summary>
    private void _rewardedAds_OnAdRewarded(object sender, Reward e)
    {
        if (isLog) Debug.Log("Ads AdX video completed");
        AdsController.instance._OnRewardedVideoComplete();
    }

    internal void ShowRewardedVideo()
    {
        if (isLog) Debug.Log("Ads AdX show rewarded");
        // If no ad is ready, this call starts a load and shows nothing, so the caller must try
        // again later.
        if (_rewardedAds.IsLoaded())
        {
            _rewardedAds.Show();
        }
        else
            LoadRewardedVideo();
    }
    #endregion
}
