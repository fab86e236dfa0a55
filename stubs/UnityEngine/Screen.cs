// Stand-in for Unity's Screen (no engine here): a settable size, 1080 x 1920 by default.
namespace UnityEngine;

public enum ScreenOrientation
{
    Portrait = 1,
}

public static class Screen
{
    public static int width { get; set; } = 1080;
    public static int height { get; set; } = 1920;
    public static float dpi { get; set; } = 420f;
    public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;

    internal static void ResetAll()
    {
        width = 1080;
        height = 1920;
        dpi = 420f;
        orientation = ScreenOrientation.Portrait;
    }
}
