/*
 * Loads tuning values from Firebase Remote Config. StartFirebase checks dependencies
 * asynchronously, returns to Unity's main thread through the dispatcher, stores local defaults and
 * then starts a fetch whose result is activated when it completes. GetAdsInterval reads the
 * interstitial delay. Until SetDefaults sets isFirebaseInitialized, it falls back to a fixed
 * value.
 */
using System;
using System.Collections;
using System.Threading.Tasks;
using Firebase;
using Firebase.RemoteConfig;
using UnityEngine;
using GarnoNo;

public class FirebaseManager : MonoSingleton<FirebaseManager>
{
    protected bool isFirebaseInitialized = false;

    public void StartFirebase()
    {
        // The continuation may run off Unity's main thread, so the Remote Config work is routed
        // through RunOnMainThread.
        FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
        {
            DependencyStatus dependencyStatus = task.Result;
            if (dependencyStatus == DependencyStatus.Available)
            {
                RunOnMainThread(() =>
                {
                    SetDefaults();
                    FetchDataAsync();
                });
            } else
            {
                Debug.LogError(System.String.Format(
                    "Could not resolve all Firebase dependencies: {0}", dependencyStatus));
            }
        });
    }

    public IEnumerator ThisWillBeExecutedOnTheMainThread(System.Action method)
    {
        method();
        yield return null;
    }
    
    public void RunOnMainThread(System.Action method)
    {
        UnityMainThreadDispatcher.Instance().Enqueue(
            ThisWillBeExecutedOnTheMainThread(method));
    }
    
    private void SetDefaults()
    {
        var dictionary = new System.Collections.Generic.Dictionary<string, object>
        {
            {
                "int_ad_delay", 25d
            }
        };
        FirebaseRemoteConfig.SetDefaults(dictionary);
        isFirebaseInitialized = true;
    }

    public Task FetchDataAsync()
    {
        // Cached values younger than two hours can satisfy the fetch. ActivateFetched in the
        // continuation runs whether the fetch succeeded or failed.
        Task fetchTask = FirebaseRemoteConfig.FetchAsync(TimeSpan.FromHours(2));
       return fetchTask.ContinueWith(FetchComplete);
    }

    private void FetchComplete(Task fetchTask)
    {
        FirebaseRemoteConfig.ActivateFetched();
    }

    public float GetAdsInterval()
    {
        // Until SetDefaults has run, this returns 25, the same value the defaults hold.
        if (!isFirebaseInitialized)
        {
            return 25;
        }
        
        return (float) FirebaseRemoteConfig.GetValue("int_ad_delay").DoubleValue;
    }
}
