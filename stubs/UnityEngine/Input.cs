// Stand-in for the Unity engine (not Unity's code): keyboard and mouse state that the host presses and holds.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }

        /// <summary>Host: the key goes down for the next frame and stays held until released.</summary>
        internal static void PressKey(KeyCode key) { HoldKey(key, true); }

        /// <summary>Host: hold (down this frame if it was up) or release (up this frame if it was held) a key.</summary>
        internal static void HoldKey(KeyCode key, bool isHeld)
        {
            if (isHeld) { if (held.Add(key)) down.Add(key); }
            else if (held.Remove(key)) up.Add(key);
        }

        internal static void SetMousePosition(Vector3 position) { mousePosition = position; }

        /// <summary>Engine: called at the end of each frame; downs and ups last one frame.</summary>
        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
        }

        internal static void ResetState()
        {
            held.Clear();
            EndFrame();
            mousePosition = default(Vector3);
        }
    }
}
