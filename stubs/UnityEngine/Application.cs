// Stand-in for Unity's Application (no engine here): fixed app identity, a desktop platform, OpenURL printed.
using System;
using System.IO;

namespace UnityEngine;

public static class Application
{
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
}
