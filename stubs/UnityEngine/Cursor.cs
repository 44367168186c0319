// Stand-in for the Unity engine (not Unity's code): the mouse cursor's visibility and lock state.
namespace UnityEngine
{
    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; } = CursorLockMode.None;

        internal static void ResetState()
        {
            visible = true;
            lockState = CursorLockMode.None;
        }
    }
}
