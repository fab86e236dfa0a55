// Stand-in for AppLovin MAX's MaxSdkAndroid (no ad network here): answers on a later frame; loads fill unless MaxSdk.FailLoads; rewarded ads pay unless MaxSdk.CloseRewardedEarly; consent kept in PlayerPrefs.
using System.Collections.Generic;
using UnityEngine;

public class MaxSdkAndroid : MaxSdkBase
{
    // Stand-in only: while true, interstitial and rewarded loads fail (no fill). Cleared on Engine.Reset.
    public static bool FailLoads;
    // Stand-in only: while true, rewarded ads are closed before they pay (the player closes them early). Cleared on Engine.Reset.
    public static bool CloseRewardedEarly;

    private const string ConsentKey = "MaxSdkStandIn.HasUserConsent";
    private const int NoFill = 204;
    private const int NotReady = -1;

    private static string sdkKey;
    private static bool isInitialized;
    private static readonly HashSet<string> loadedAds = new HashSet<string>();
    private static readonly HashSet<string> loadingAds = new HashSet<string>();
    private static readonly HashSet<string> banners = new HashSet<string>();

    static MaxSdkAndroid()
    {
        Engine.OnReset += ResetState;
    }

    private static void ResetState()
    {
        FailLoads = false;
        CloseRewardedEarly = false;
        sdkKey = null;
        isInitialized = false;
        loadedAds.Clear();
        loadingAds.Clear();
        banners.Clear();
    }

    public static void SetSdkKey(string key)
    {
        sdkKey = key;
    }

    public static void InitializeSdk()
    {
        SdkCallbackPump.Later(() =>
        {
            isInitialized = true;
            Debug.Log("ads: sdk initialized");
            MaxSdkCallbacks.RaiseSdkInitialized(new SdkConfiguration
            {
                IsSuccessfullyInitialized = true,
                ConsentDialogState = GetConsentDialogState()
            });
        });
    }

    public static bool IsInitialized()
    {
        return isInitialized;
    }

    public static ConsentDialogState GetConsentDialogState()
    {
        if (!isInitialized)
            return ConsentDialogState.Unknown;
        // Here the answer rests only on whether a consent value was stored: none stored gives
        // Applies and any stored value gives DoesNotApply, whereas MAX decides it from the user's
        // region.
        return PlayerPrefs.GetInt(ConsentKey, -1) == -1 ? ConsentDialogState.Applies : ConsentDialogState.DoesNotApply;
    }

    public static void SetHasUserConsent(bool hasUserConsent)
    {
        PlayerPrefs.SetInt(ConsentKey, hasUserConsent ? 1 : 0);
        Debug.Log("ads: user consent " + (hasUserConsent ? "true" : "false"));
    }

    public static bool HasUserConsent()
    {
        return PlayerPrefs.GetInt(ConsentKey, -1) == 1;
    }

    public static void CreateBanner(string adUnitIdentifier, BannerPosition bannerPosition)
    {
        banners.Add(adUnitIdentifier);
        Debug.Log("ads: banner created " + bannerPosition);
    }

    public static void ShowBanner(string adUnitIdentifier)
    {
        if (banners.Contains(adUnitIdentifier))
            Debug.Log("ads: banner shown");
    }

    public static void DestroyBanner(string adUnitIdentifier)
    {
        if (banners.Remove(adUnitIdentifier))
            Debug.Log("ads: banner destroyed");
    }

    public static void LoadInterstitial(string adUnitIdentifier)
    {
        Load("interstitial", adUnitIdentifier, MaxSdkCallbacks.RaiseInterstitialLoaded,
            MaxSdkCallbacks.RaiseInterstitialLoadFailed);
    }

    public static void ShowInterstitial(string adUnitIdentifier)
    {
        var ready = loadedAds.Remove(adUnitIdentifier);
        SdkCallbackPump.Later(() =>
        {
            if (!ready)
            {
                Debug.Log("ads: interstitial not ready");
                MaxSdkCallbacks.RaiseInterstitialFailedToDisplay(adUnitIdentifier, NotReady);
                return;
            }

            // Shown and hidden fall in one callback, so the hidden event comes a frame after the
            // show call with no time on screen, unlike a real ad.
            Debug.Log("ads: interstitial shown");
            Debug.Log("ads: interstitial hidden");
            MaxSdkCallbacks.RaiseInterstitialHidden(adUnitIdentifier);
        });
    }

    public static void LoadRewardedAd(string adUnitIdentifier)
    {
        Load("rewarded", adUnitIdentifier, MaxSdkCallbacks.RaiseRewardedLoaded,
            MaxSdkCallbacks.RaiseRewardedLoadFailed);
    }

    public static void ShowRewardedAd(string adUnitIdentifier)
    {
        var ready = loadedAds.Remove(adUnitIdentifier);
        SdkCallbackPump.Later(() =>
        {
            if (!ready)
            {
                Debug.Log("ads: rewarded not ready");
                MaxSdkCallbacks.RaiseRewardedFailedToDisplay(adUnitIdentifier, NotReady);
                return;
            }

            Debug.Log("ads: rewarded shown");
            if (!CloseRewardedEarly)
            {
                Debug.Log("ads: reward paid");
                // The reward has an empty label and an amount of 0 whatever the ad unit, while MAX
                // passes the reward set up for that unit.
                MaxSdkCallbacks.RaiseRewardedReceivedReward(adUnitIdentifier, new Reward { Label = "", Amount = 0 });
            }
            Debug.Log("ads: rewarded hidden");
            MaxSdkCallbacks.RaiseRewardedHidden(adUnitIdentifier);
        });
    }

    private static void Load(string kind, string adUnitIdentifier, System.Action<string> loaded,
        System.Action<string, int> failed)
    {
        if (!loadingAds.Add(adUnitIdentifier))
            return;

        SdkCallbackPump.Later(() =>
        {
            loadingAds.Remove(adUnitIdentifier);
            if (FailLoads)
            {
                loadedAds.Remove(adUnitIdentifier);
                Debug.Log("ads: " + kind + " load failed");
                failed(adUnitIdentifier, NoFill);
            }
            else
            {
                loadedAds.Add(adUnitIdentifier);
                Debug.Log("ads: " + kind + " loaded");
                loaded(adUnitIdentifier);
            }
        });
    }
}
