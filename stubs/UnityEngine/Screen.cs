// Stand-in for UnityEngine.Screen: a headless 1920x1080 display whose window size and mode are kept as set.
namespace UnityEngine
{
    public static class Screen
    {
        private static readonly Resolution[] displayResolutions =
        {
            new Resolution { width = 1280, height = 720 },
            new Resolution { width = 1600, height = 900 },
            new Resolution { width = 1920, height = 1080 }
        };

        public static int width { get; private set; } = 1920;

        public static int height { get; private set; } = 1080;

        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;

        public static Resolution currentResolution => displayResolutions[displayResolutions.Length - 1];

        public static Resolution[] resolutions => (Resolution[])displayResolutions.Clone();

        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode)
        {
            // The size changes at once here, unlike Unity, which applies a resolution change at
            // the end of the frame.
            Screen.width = width;
            Screen.height = height;
            fullScreenMode = fullscreenMode;
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            SetResolution(width, height, fullscreen ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed);
        }
    }
}
