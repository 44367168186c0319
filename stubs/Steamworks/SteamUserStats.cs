// Replacement for Steamworks.NET (not its code): a plain in-memory achievement service.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamUserStats
    {
        static readonly HashSet<string> achieved = new HashSet<string>();
        /// <summary>What the service has stored (as of the last StoreStats) and how often it was asked to store.</summary>
        internal static readonly HashSet<string> stored = new HashSet<string>();
        internal static int storeCount;

        public static bool GetAchievement(string name, out bool achievedIt)
        {
            achievedIt = achieved.Contains(name);
            return true;
        }

        public static bool SetAchievement(string name)
        {
            achieved.Add(name);
            return true;
        }

        public static bool ClearAchievement(string name)
        {
            achieved.Remove(name);
            return true;
        }

        public static bool StoreStats()
        {
            stored.Clear();
            stored.UnionWith(achieved);
            storeCount++;
            return true;
        }

        internal static void ResetState()
        {
            achieved.Clear();
            stored.Clear();
            storeCount = 0;
        }
    }
}
