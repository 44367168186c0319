// Stand-in for the Unity engine (not Unity's code): the console log; messages are printed and kept for the host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        internal static readonly List<string> messages = new List<string>();
        internal static bool echo = true;

        public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
        public static void LogWarning(object message) { Write("Warning: " + message); }
        public static void LogError(object message) { Write("Error: " + message); }
        public static void LogException(Exception exception) { Write("Exception: " + exception); }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }

        static void Write(string text)
        {
            messages.Add(text);
            if (echo) Console.WriteLine(text);
        }
    }
}
