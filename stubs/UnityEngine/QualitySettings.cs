// Stand-in for the Unity engine (not Unity's code): the graphics quality level (the game has three: 0 Low, 1 Medium, 2 High).
namespace UnityEngine
{
    public static class QualitySettings
    {
        static int level = 2;

        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index) { level = index; }

        internal static void ResetState() { level = 2; }
    }
}
