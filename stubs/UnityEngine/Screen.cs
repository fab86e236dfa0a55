// Stand-in for Unity's Screen (no engine here): a settable size, 1080 x 1920 by default.
namespace UnityEngine;

public static class Screen
{
    public static int width { get; set; } = 1080;
    public static int height { get; set; } = 1920;

    internal static void ResetAll()
    {
        width = 1080;
        height = 1920;
    }
}
