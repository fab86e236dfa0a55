using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine's state is static: tests run one at a time, each from a fresh engine and its own
// PlayerPrefs file.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class EngineTest : IDisposable
{
    private readonly string prefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");

    protected EngineTest()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefsFile);
        Engine.Reset();
    }

    /// <summary>Runs frames of 1/60 s for the given time.</summary>
    protected static void Run(float seconds)
    {
        for (var i = 0; i < Mathf.RoundToInt(seconds * 60); i++)
        {
            Engine.Frame(1f / 60f);
        }
    }

    public virtual void Dispose()
    {
        Engine.Reset();
        File.Delete(prefsFile);
    }
}
