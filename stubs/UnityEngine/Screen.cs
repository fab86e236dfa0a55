// Stand-in for Unity's Screen (no engine here): a settable size, 1080 x 1920 by default.
namespace UnityEngine
{
    public enum ScreenOrientation
    {
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        AutoRotation = 5,
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static float dpi { get; set; } = 420f;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static bool fullScreen { get; set; } = true;

        public static Rect safeArea
        {
            get { return new Rect(0f, 0f, width, height); }
        }

        internal static void ResetAll()
        {
            width = 1080;
            height = 1920;
            dpi = 420f;
            orientation = ScreenOrientation.Portrait;
        }
    }
}
