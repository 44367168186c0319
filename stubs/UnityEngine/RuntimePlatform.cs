// Stand-in for the Unity engine (not Unity's code): the platforms the game checks for.
namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer,
        WindowsPlayer,
        LinuxPlayer,
        LinuxEditor
    }
}
