// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK; no analytics server here): prints what it is told; events before Initialize are dropped.
using UnityEngine;

namespace GameAnalyticsSDK;

public enum GAProgressionStatus
{
    Start = 1,
    Complete = 2,
    Fail = 3
}

public static class GameAnalytics
{
    private static bool initialized;

    static GameAnalytics()
    {
        Engine.OnReset += () => initialized = false;
    }

    public static void Initialize()
    {
        initialized = true;
        Debug.Log("analytics: initialized");
    }

    public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, int score)
    {
        var line = "analytics: progression " + progressionStatus + " " + progression01 + " " + score;
        Debug.Log(initialized ? line : line + " (dropped: not initialized)");
    }
}
