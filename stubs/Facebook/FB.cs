// Stand-in for the Facebook SDK (Facebook.Unity; no Facebook here): Init succeeds and calls back on a later frame; ActivateApp is printed.
using UnityEngine;

namespace Facebook.Unity;

public delegate void InitDelegate();

public delegate void HideUnityDelegate(bool isUnityShown);

public static class FB
{
    private static bool isInitialized;

    static FB()
    {
        Engine.OnReset += () => isInitialized = false;
    }

    public static bool IsInitialized => isInitialized;

    public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null,
        string authResponse = null)
    {
        SdkCallbackPump.Later(() =>
        {
            isInitialized = true;
            Debug.Log("facebook: initialized");
            if (onInitComplete != null)
                onInitComplete();
        });
    }

    public static void ActivateApp()
    {
        if (!isInitialized)
        {
            Debug.LogError("facebook: ActivateApp before Init");
            return;
        }
        Debug.Log("facebook: app activated");
    }
}
