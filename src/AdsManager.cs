/*
 * Drives the MaxSdk ad flow for one banner, one interstitial and one rewarded unit. InitializeSdk
 * starts the SDK. Its init callback wires the rewarded callbacks, applies consent and, after a
 * short delay, requests the first ads. Load results are kept in adUnitToLoadedMapping, which the
 * show and can-show methods read. Failed loads start a per-format exponential backoff, and a
 * successful load resets it. Interstitial pacing uses gameplay time that callers add through
 * StartNewGameplayTimer and HandleEndGameplay, plus a resume check in OnApplicationPause. Consent
 * choices set MaxSdk user consent and start the analytics services at most once.
 */
using Firebase.RemoteConfig;
using GameAnalyticsSDK;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Tenjin;
using UnityEngine;
using GarnoNo;
using Fabric.Crashlytics;

public class AdsManager : MonoSingleton<AdsManager>
{
    public bool HasDisplayedAdOnLastGame { get; set; }

    private bool isEventsSet = false;
    /// <summary>
    /// Milliseconds of gameplay summed since the last interstitial; HandleEndGameplay adds to it
    /// and ResetTimer clears it.
    /// </summary>
    private double totalDiffFromLastShow = 0;
    /// <summary>
    /// Time.time in milliseconds when the current gameplay started.
    /// </summary>
    private double lastGameplayStartTime = 0;
    /// <summary>
    /// Time.time in milliseconds when a rewarded ad last closed or failed to display; the resume
    /// check waits 2000 ms after it.
    /// </summary>
    private double lastRewardedShownTime = 0;
    /// <summary>
    /// True until the first interstitial is shown through TryShowInterstitial; while set,
    /// CanShowInterstitial also accepts the lower first-session thresholds.
    /// </summary>
    private bool isFirstBoot;
    /// <summary>
    /// Games ended while isFirstBoot holds; reaching 2 allows the first interstitial.
    /// </summary>
    private int endedGameplayCount;
    
    private ExponentialBackoff.ExpBackoff interstitialBackOff;
    private ExponentialBackoff.ExpBackoff rewardedBackOff;

    private bool isAnalyticsInitialized = false;
    /// <summary>
    /// Consent states have three values: 0 not yet applied, 1 granted, -1 denied. Repeated calls
    /// with the same answer therefore skip the SDK calls.
    /// </summary>
    private int adsConsentStatus = 0;
    private int analyticsConsentStatus = 0;

    /// <summary>
    /// Maps each ad unit id to whether an ad is ready. Every id must be registered in Init, because
    /// the indexers used later throw on unknown keys.
    /// </summary>
    private readonly Dictionary<string, bool> adUnitToLoadedMapping = new Dictionary<string, bool>();

    private readonly string[] _bannerAdUnits =
    {
        "YOUR_BANNER_AD_UNIT_ID"
    };

    private readonly string[] _interstitialAdUnits =
    {
        "YOUR_INTERSTITIAL_AD_UNIT_ID"
    };

    private readonly string[] _rewardedVideoAdUnits =
    {
        "YOUR_REWARDED_AD_UNIT_ID"
    };

    public override void Init()
    {
        base.Init();
        // Dictionary.Add throws if the same id appears twice across these arrays.
        AddAdUnitsToStateMaps(_bannerAdUnits);
        AddAdUnitsToStateMaps(_interstitialAdUnits);
        AddAdUnitsToStateMaps(_rewardedVideoAdUnits);

        // Each backoff gets the matching load method as its retry action; the load-failed
        // callbacks start it.
        interstitialBackOff = ExponentialBackoff.CreateExpBackoff(LoadInters, "InterstitialAd");
        rewardedBackOff = ExponentialBackoff.CreateExpBackoff(LoadRewarded, "RewardedAd");
    }

    void Start()
    {
        isFirstBoot = true;
        isEventsSet = false;
    }

    public void InitializeSdk()
    {
        MaxSdkCallbacks.OnSdkInitializedEvent += OnSdkInitializedEvent;
        MaxSdk.SetSdkKey("YOUR_MAX_SDK_KEY");
        MaxSdk.InitializeSdk();
    }

    private void OnSdkInitializedEvent(MaxSdkBase.SdkConfiguration sdkConfiguration)
    {
        // Guards against wiring the callbacks twice if the init event fires again.
        if (isEventsSet) return;

        isEventsSet = true;

        MaxSdkCallbacks.OnRewardedAdLoadedEvent += RewardedLoaded;
        MaxSdkCallbacks.OnRewardedAdHiddenEvent += AdRewardDismissed;
        // A display failure is treated like a close, so a fresh rewarded ad is requested.
        MaxSdkCallbacks.OnRewardedAdFailedToDisplayEvent += (adUnitId, errorCode) => AdRewardDismissed(adUnitId);
        MaxSdkCallbacks.OnRewardedAdLoadFailedEvent += MaxSdkCallbacks_OnRewardedAdLoadFailedEvent;

        // When consent rules apply and the user has not consented, the dialog is shown and
        // attribution is opted out until a choice arrives. Otherwise the stored choices are
        // applied at once.
        if (MaxSdk.GetConsentDialogState() == MaxSdkBase.ConsentDialogState.Applies && !MaxSdk.HasUserConsent())
        {
            MonoSingleton<CustomConsentDialogManager>.Instance.ShowConsentDialog(true);
            MonoSingleton<TenjinSDKManager>.Instance.BaseTenjin.OptOut();
        }
        else
        {
            OnConsentChange();
        }

        MaxSdkCallbacks.OnSdkInitializedEvent -= OnSdkInitializedEvent;

        // The initial loads wait 0.1 s in a coroutine, which runs after the consent calls above.
        StartCoroutine(RequestInitialAdsWithDelay());
    }

    private IEnumerator RequestInitialAdsWithDelay()
    {
        yield return new WaitForSeconds(0.1f);

        // Banner, interstitial and the interstitial callbacks are set up only for players who
        // still have ads; rewarded ads load either way.
        if (MonoSingleton<PurchaseManager>.Instance.HasAds)
        {
            MaxSdk.LoadInterstitial(_interstitialAdUnits.First());
            MaxSdk.CreateBanner(_bannerAdUnits.First(), MaxSdkBase.BannerPosition.BottomCenter);
            MaxSdk.ShowBanner(_bannerAdUnits.First());

            MaxSdkCallbacks.OnInterstitialLoadedEvent += IntersLoaded;
            MaxSdkCallbacks.OnInterstitialHiddenEvent += AdIntersDismissed;
            MaxSdkCallbacks.OnInterstitialAdFailedToDisplayEvent +=
                (adUnitId, errorCode) => AdIntersDismissed(adUnitId);
            MaxSdkCallbacks.OnInterstitialLoadFailedEvent += MaxSdkCallbacks_OnInterstitialLoadFailedEvent;
        }

        MaxSdk.LoadRewardedAd(_rewardedVideoAdUnits.First());
    }

    private void MaxSdkCallbacks_OnInterstitialLoadFailedEvent(string adUnitId, int errorCode)
    {
        // Any load failure starts the backoff, and IntersLoaded resets it.
        interstitialBackOff.Start();
    }

    private void IntersLoaded(string adUnit)
    {
        adUnitToLoadedMapping[adUnit] = true;
        interstitialBackOff.Reset();
    }

    private void MaxSdkCallbacks_OnRewardedAdLoadFailedEvent(string adUnitId, int errorCode)
    {
        rewardedBackOff.Start();
    }

    public void RewardedLoaded(string adUnit)
    {
        adUnitToLoadedMapping[adUnit] = true;
        rewardedBackOff.Reset();
    }

    public void OnConsentChange()
    {
        AdsConsent(MonoSingleton<CustomConsentDialogManager>.Instance.AdsConsent);
        AnalyticsConsent(MonoSingleton<CustomConsentDialogManager>.Instance.AnalyticsConsent);
    }

    public void AnalyticsConsent(bool granted)
    {
        if (granted)
        {
            // Acts only on a change, so granting again does not repeat the opt-in.
            if (analyticsConsentStatus != 1)
            {
                // Fabric, GameAnalytics and Firebase start at most once per run, even if consent
                // is withdrawn and granted again.
                if (!isAnalyticsInitialized)
                {
                    isAnalyticsInitialized = true;

                    Fabric.Runtime.Fabric.Initialize();
                    GameAnalytics.Initialize();

                    if (MonoSingleton<FirebaseManager>.Instance) 
                        MonoSingleton<FirebaseManager>.Instance.StartFirebase();
                }

                MonoSingleton<TenjinSDKManager>.Instance.BaseTenjin.OptIn();

                analyticsConsentStatus = 1;
            }
        }
        else if (analyticsConsentStatus != -1)
        {
            MonoSingleton<TenjinSDKManager>.Instance.BaseTenjin.OptOut();
            analyticsConsentStatus = -1;
        }
    }

    public void AdsConsent(bool granted)
    {
        if (granted)
        {
            if (adsConsentStatus != 1)
            {
                MaxSdk.SetHasUserConsent(true);
                adsConsentStatus = 1;
            }
        }
        else if (adsConsentStatus != -1)
        {
            MaxSdk.SetHasUserConsent(false);
            adsConsentStatus = -1;
        }
    }

    private void AddAdUnitsToStateMaps(IEnumerable<string> adUnits)
    {
        foreach (var adUnit in adUnits)
        {
            adUnitToLoadedMapping.Add(adUnit, false);
        }
    }

    public void BannerLoaded(string adUnitId, float height)
    {
        AdLoaded(adUnitId);
    }

    public void AdLoaded(string adUnit)
    {
        adUnitToLoadedMapping[adUnit] = true;
    }

    public void AdIntersDismissed(string adUnit)
    {
        LoadInters();
    }

    private void LoadInters()
    {
        var adUnitId = _interstitialAdUnits.First();
        MaxSdk.LoadInterstitial(adUnitId);
        // The unit is marked not ready right after a new ad is requested; the loaded callback sets
        // it back to true.
        adUnitToLoadedMapping[adUnitId] = false;
    }

    private void LoadRewarded()
    {
        var adUnitId = _rewardedVideoAdUnits.First();
        MaxSdk.LoadRewardedAd(adUnitId);
        adUnitToLoadedMapping[adUnitId] = false;
    }

    public void AdRewardDismissed(string adUnit)
    {
        MaxSdk.LoadRewardedAd(adUnit);
        adUnitToLoadedMapping[adUnit] = false;
        // Stored in ms so OnApplicationPause can compare it with Time.time * 1000.
        lastRewardedShownTime = Time.time * 1000;
    }

    public bool TryShowInterstitial()
    {
        var intersUnit = _interstitialAdUnits.First();
        
        // Fails when pacing forbids a show or no ad is ready. In the not-ready case, a load is
        // requested if ads are still enabled.
        if (!CanShowInterstitial() || !adUnitToLoadedMapping[intersUnit])
        {
            if (!adUnitToLoadedMapping[intersUnit] && MonoSingleton<PurchaseManager>.Instance.HasAds)
            {
                MaxSdk.LoadInterstitial(_interstitialAdUnits.First());
            }

            HasDisplayedAdOnLastGame = false;
            return false;
        }

        HasDisplayedAdOnLastGame = true;
        MaxSdk.ShowInterstitial(intersUnit);
        // Pacing restarts from zero, and the first-boot rules end with this show.
        ResetTimer();
        isFirstBoot = false;
        return true;
    }

    /// <summary>
    /// With ads enabled, the first session allows a show after 10000 ms of gameplay or 2 ended
    /// games. Otherwise the remote interval applies. Example: an interval of 30 gives 30000 ms, so
    /// games of 12 s, 10 s and 9 s sum to 31000 ms and pass.
    /// </summary>
    public bool CanShowInterstitial()
    {
        if (MonoSingleton<PurchaseManager>.Instance.HasAds)
        {
            if (isFirstBoot)
            {
                // Falls through to the interval check when neither first-boot threshold is met.
                if (totalDiffFromLastShow >= 10000 || endedGameplayCount >= 2)
                {
                    return true;
                }
            }

            var adIntervalSeconds = 25f;
            // Any exception from the remote lookup keeps the 25 s default.
            try { adIntervalSeconds = MonoSingleton<FirebaseManager>.Instance.GetAdsInterval(); } catch { }

            if (totalDiffFromLastShow >= (adIntervalSeconds * 1000))
            {
                return true;
            }
        }

        return false;
    }

    public void StartNewGameplayTimer()
    {
        lastGameplayStartTime = Time.time * 1000;
    }

    public void HandleEndGameplay()
    {
        // Needs StartNewGameplayTimer to have run first; otherwise all time since startup is
        // counted as gameplay.
        totalDiffFromLastShow += (Time.time * 1000 - lastGameplayStartTime);

        if (isFirstBoot)
        {
            endedGameplayCount++;
        }
    }

    public void ResetTimer()
    {
        totalDiffFromLastShow = 0;
    }

    public void ShowRewarded()
    {
        MaxSdk.ShowRewardedAd(_rewardedVideoAdUnits.First());
    }

    public bool CanShowRewarded()
    {
        // Requests a load when no ad is ready, so a later call may return true.
        var isLoaded = adUnitToLoadedMapping[_rewardedVideoAdUnits.First()];
        if (!isLoaded)
            MaxSdk.LoadRewardedAd(_rewardedVideoAdUnits.First());
        return isLoaded;
    }

    public void DestroyBanner()
    {
        MaxSdk.DestroyBanner(_bannerAdUnits.First());
    }

    private static readonly string TimestampKey = "OffGameTimestamp";

    bool isOffGameTimestampLoaded = false;
    DateTime _offGameTimestamp;
    DateTime offGameTimestamp
    {
        get
        {
            // Read once from PlayerPrefs as a file-time string. With no saved value the current
            // time is used, which gives zero elapsed time.
            if (!isOffGameTimestampLoaded)
            {
                var offGameTimestampString = PlayerPrefs.GetString(TimestampKey, DateTime.UtcNow.ToFileTimeUtc().ToString());
                long offGameFileTime = Convert.ToInt64(offGameTimestampString);
                isOffGameTimestampLoaded = true;
                _offGameTimestamp = DateTime.FromFileTimeUtc(offGameFileTime);
            }

            return _offGameTimestamp;
        }
        set
        {
            // Written on every set, so the time away survives the app being closed.
            PlayerPrefs.SetString(TimestampKey, value.ToFileTimeUtc().ToString());
            _offGameTimestamp = value;
        }
    }
    int offGameElapsedSeconds
    {
        get
        {
            DateTime offGameTimestampCache = offGameTimestamp;
            DateTime onGameTimestamp = DateTime.UtcNow;
            TimeSpan elapsed = onGameTimestamp.Subtract(offGameTimestampCache);
            double elapsedSeconds = elapsed.TotalSeconds;
            // Negative spans, such as after the clock is moved back, count as 0.
            return elapsedSeconds > 0 ? (int)elapsedSeconds : 0;
        }
    }

    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            offGameTimestamp = DateTime.UtcNow;
        }
        else
        {
            // After more than 60 s away, and more than 2000 ms after a rewarded ad closed, a ready
            // interstitial is shown; if none is ready, a load is requested. This path does not
            // reset the pacing timer.
            if (offGameElapsedSeconds > 60)
            {
                if (MonoSingleton<PurchaseManager>.Instance.HasAds && Time.time * 1000 - lastRewardedShownTime > 2000)
                {
                    var adUnit = _interstitialAdUnits.First();
                    if (adUnitToLoadedMapping[adUnit]) MaxSdk.ShowInterstitial(adUnit);
                    else MaxSdk.LoadInterstitial(adUnit);
                }
            }
        }
    }
}
