// Replacement for the Steamworks.NET SteamManager helper (not its code): Initialized is true once one has woken in a scene, until it is destroyed.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    static SteamManager instance;

    public static bool Initialized => instance != null;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    internal static void ResetState()
    {
        instance = null;
    }
}
