// Stand-in for the Unity engine (not Unity's code): the running application (data folder, platform, URLs, quitting).
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>$PERSISTENT_DATA_PATH if set, else ~/.config/unity3d/Game; created if missing.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "Game");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static RuntimePlatform platform
        {
            get
            {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) return RuntimePlatform.WindowsPlayer;
                if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX)) return RuntimePlatform.OSXPlayer;
                return RuntimePlatform.LinuxPlayer;
            }
        }

        /// <summary>
        /// Fixed false; in Unity it is true inside the editor.
        /// </summary>
        public static bool isEditor { get { return false; } }

        /// <summary>
        /// Prints the URL to the console; Unity opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) { System.Console.WriteLine(url); }

        public static void Quit() { Engine.QuitRequested = true; }

        public static bool CanStreamedLevelBeLoaded(string levelName) { return Engine.HasScene(levelName); }
    }
}
