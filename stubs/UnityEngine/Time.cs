// Stand-in for Unity's Time (no engine here): set once a frame by Engine.Frame; timeScale scales deltaTime and time.
using System;

namespace UnityEngine;

public static class Time
{
    static float scale = 1f;

    public static float deltaTime { get; private set; }
    public static float unscaledDeltaTime { get; private set; }
    // Kept in double so that waits over many frames do not drift.
    internal static double timeD;
    internal static double unscaledTimeD;

    public static float time
    {
        get { return (float)timeD; }
    }

    public static float unscaledTime
    {
        get { return (float)unscaledTimeD; }
    }
    public static int frameCount { get; private set; }

    public static float timeScale
    {
        get { return scale; }
        set
        {
            if (value < 0f || float.IsNaN(value))
            {
                throw new ArgumentException("Time.timeScale is out of range. The value cannot be negative.");
            }
            scale = value;
        }
    }

    internal static void Advance(float dt)
    {
        unscaledDeltaTime = dt;
        deltaTime = dt * scale;
        unscaledTimeD += dt;
        timeD += deltaTime;
        frameCount++;
    }

    // True once `due` (in scaled time) is reached, allowing for float rounding of the frame times.
    internal static bool Reached(double due)
    {
        return timeD >= due - 1e-5;
    }

    internal static void ResetAll()
    {
        scale = 1f;
        deltaTime = 0f;
        unscaledDeltaTime = 0f;
        timeD = 0;
        unscaledTimeD = 0;
        frameCount = 0;
    }
}
