// Stand-in for Unity's Application (no engine here): fixed app identity, a desktop platform, OpenURL printed.
using System;
using System.IO;

namespace UnityEngine;

public enum LogType
{
    Error = 0,
    Log = 3,
    Exception = 4,
}

public static class Application
{
    public delegate void LogCallback(string condition, string stackTrace, LogType type);

    public static event LogCallback logMessageReceived;

    public static string version
    {
        get { return "1.0"; }
    }

    public static string identifier
    {
        get { return "com.example.game"; }
    }

    public static RuntimePlatform platform
    {
        get { return RuntimePlatform.LinuxPlayer; }
    }

    public static void OpenURL(string url)
    {
        Console.WriteLine("open-url " + url);
    }

    internal static void RaiseLog(string condition, string stackTrace, LogType type)
    {
        logMessageReceived?.Invoke(condition, stackTrace, type);
    }
}
