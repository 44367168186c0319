// Stand-in for the Unity engine (not Unity's code): the display (resolution list set by the host, current resolution, window mode).
namespace UnityEngine
{
    public static class Screen
    {
        static readonly Resolution Default = new Resolution { width = 1920, height = 1080, refreshRate = 60 };
        static Resolution[] list = { Default };

        public static Resolution[] resolutions { get { return (Resolution[])list.Clone(); } }
        public static Resolution currentResolution { get; private set; } = Default;
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;

        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode)
        {
            currentResolution = new Resolution { width = width, height = height, refreshRate = currentResolution.refreshRate };
            fullScreenMode = fullscreenMode;
        }

        /// <summary>Host: the resolutions the display offers (ascending, like Unity).</summary>
        internal static void SetResolutions(Resolution[] r) { list = (Resolution[])r.Clone(); }

        internal static void ResetState()
        {
            list = new[] { Default };
            currentResolution = Default;
            fullScreenMode = FullScreenMode.FullScreenWindow;
        }
    }
}
