// Stand-in for AppLovin MAX's MaxSdkCallbacks (no ad network here): the static events, raised by the MaxSdk stand-in on a later frame.
using System;
using UnityEngine;

/// <summary>
/// MAX's class also has events for ads displayed and clicked and for banners; this stub lacks them,
/// so nothing here reports a display.
/// </summary>
public static class MaxSdkCallbacks
{
    public static event Action<MaxSdkBase.SdkConfiguration> OnSdkInitializedEvent;

    public static event Action<string> OnInterstitialLoadedEvent;
    public static event Action<string, int> OnInterstitialLoadFailedEvent;
    public static event Action<string> OnInterstitialHiddenEvent;
    public static event Action<string, int> OnInterstitialAdFailedToDisplayEvent;

    public static event Action<string> OnRewardedAdLoadedEvent;
    public static event Action<string, int> OnRewardedAdLoadFailedEvent;
    public static event Action<string> OnRewardedAdHiddenEvent;
    public static event Action<string, int> OnRewardedAdFailedToDisplayEvent;
    public static event Action<string, MaxSdkBase.Reward> OnRewardedAdReceivedRewardEvent;

    static MaxSdkCallbacks()
    {
        Engine.OnReset += ResetState;
    }

    private static void ResetState()
    {
        OnSdkInitializedEvent = null;
        OnInterstitialLoadedEvent = null;
        OnInterstitialLoadFailedEvent = null;
        OnInterstitialHiddenEvent = null;
        OnInterstitialAdFailedToDisplayEvent = null;
        OnRewardedAdLoadedEvent = null;
        OnRewardedAdLoadFailedEvent = null;
        OnRewardedAdHiddenEvent = null;
        OnRewardedAdFailedToDisplayEvent = null;
        OnRewardedAdReceivedRewardEvent = null;
    }

    internal static void RaiseSdkInitialized(MaxSdkBase.SdkConfiguration c) => OnSdkInitializedEvent?.Invoke(c);
    internal static void RaiseInterstitialLoaded(string u) => OnInterstitialLoadedEvent?.Invoke(u);
    internal static void RaiseInterstitialLoadFailed(string u, int e) => OnInterstitialLoadFailedEvent?.Invoke(u, e);
    internal static void RaiseInterstitialHidden(string u) => OnInterstitialHiddenEvent?.Invoke(u);
    internal static void RaiseInterstitialFailedToDisplay(string u, int e) => OnInterstitialAdFailedToDisplayEvent?.Invoke(u, e);
    internal static void RaiseRewardedLoaded(string u) => OnRewardedAdLoadedEvent?.Invoke(u);
    internal static void RaiseRewardedLoadFailed(string u, int e) => OnRewardedAdLoadFailedEvent?.Invoke(u, e);
    internal static void RaiseRewardedHidden(string u) => OnRewardedAdHiddenEvent?.Invoke(u);
    internal static void RaiseRewardedFailedToDisplay(string u, int e) => OnRewardedAdFailedToDisplayEvent?.Invoke(u, e);
    internal static void RaiseRewardedReceivedReward(string u, MaxSdkBase.Reward r) => OnRewardedAdReceivedRewardEvent?.Invoke(u, r);
}
