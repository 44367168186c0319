/*
 * Unlocks or clears Steam achievements by API name through SteamUserStats and writes each change
 * with StoreStats, but only while SteamManager reports the Steam API as initialized.
 */
using UnityEngine;
using Steamworks;

public class Achievements : MonoBehaviour
{
    public static void Completed(string name)
    {
        if (SteamManager.Initialized)
        {
            bool achieved;
            SteamUserStats.GetAchievement(name, out achieved);
            // An achievement that is already unlocked is neither set nor stored again, so calling
            // this more than once does no extra work.
            if (achieved == false)
            {
                SteamUserStats.SetAchievement(name);
                SteamUserStats.StoreStats();
            }
        }
        else
        {
            print("Got achievement " + name + "! But couldn't connect to the Steam API :(");
        }
    }

    public static void DEBUG_Remove(string name)
    {
        if (SteamManager.Initialized)
        {
            bool achieved;
            SteamUserStats.GetAchievement(name, out achieved);
            if (achieved == true)
            {
                SteamUserStats.ClearAchievement(name);
                SteamUserStats.StoreStats();
            }
        }
    }
}
