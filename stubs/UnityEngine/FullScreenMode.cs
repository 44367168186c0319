// Stand-in for the Unity engine (not Unity's code): the window modes.
namespace UnityEngine
{
    public enum FullScreenMode
    {
        ExclusiveFullScreen,
        FullScreenWindow,
        Windowed
    }
}
