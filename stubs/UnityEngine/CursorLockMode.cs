// Stand-in for the Unity engine (not Unity's code): how the cursor is held.
namespace UnityEngine
{
    public enum CursorLockMode
    {
        None,
        Locked
    }
}
