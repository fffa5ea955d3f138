/*
 * Awake keeps the first instance alive across scenes and destroys any later copy at once. Show,
 * hide and load calls pass through to AdsAdXScript.instance, and the underscore methods are the
 * network's callbacks. An interstitial asked for with isShowNow is shown from
 * _OnInterstitialLoaded. BaseService.isWatchingVideo stays true from the opening callback until
 * the closed callback.
 */
using UnityEngine;

/// <summary>
/// The game's one entry to ads: hands show, hide and load to AdsAdXScript.instance and raises
/// its events when the ad network calls back.
/// </summary>
public class AdsController : MonoBehaviour
{
    public static AdsController instance;

    public delegate void AdsAction();

    public static event AdsAction OnInterstitialOpening;
    public static event AdsAction OnInterstitialClosed;
    public static event AdsAction OnRewardedVideoComplete;

    internal bool isShowAdX;
    internal bool isShowBanner;
    internal bool isShowBannerFAN;

    /// <summary>
    /// Set by LoadInterstitial and cleared once the loaded ad is shown, so a later load without
    /// isShowNow does not show it.
    /// </summary>
    private bool isShowInterstitialWhenLoaded;

    private void Awake()
    {
        if (instance)
        {
            DestroyImmediate(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        instance = this;
    }

    public void ShowBanner()
    {
        isShowBanner = true;
        AdsAdXScript.instance.ShowBanner();
    }

    public void HideBanner()
    {
        isShowBanner = false;
        AdsAdXScript.instance.HideBanner();
    }

    public void LoadInterstitial(bool isShowNow)
    {
        isShowInterstitialWhenLoaded = isShowNow;
        AdsAdXScript.instance.LoadInterstitial();
    }

    public void ShowRewardVideo()
    {
        AdsAdXScript.instance.ShowRewardedVideo();
    }

    public void _OnInterstitialLoaded()
    {
        // The flag is cleared before the show, so one request shows at most one ad however many
        // load callbacks follow.
        if (isShowInterstitialWhenLoaded)
        {
            isShowInterstitialWhenLoaded = false;
            AdsAdXScript.instance.ShowInterstitial();
        }
    }

    public void _OnInterstitialOpening()
    {
        BaseService.isWatchingVideo = true;
        OnInterstitialOpening();
    }

    public void _OnInterstitialClosed()
    {
        BaseService.isWatchingVideo = false;
        OnInterstitialClosed();
    }

    public void _OnBannerLoadFailed()
    {
        // Only the flag changes here; no event is raised for a failed banner.
        isShowBanner = false;
    }

    public void _OnRewardedVideoComplete()
    {
        OnRewardedVideoComplete();
    }
}
