// Stand-in for the Unity engine (not Unity's code): the engine clock, advanced by Engine.Step.
namespace UnityEngine
{
    public static class Time
    {
        internal static double timeDouble, unscaledTimeDouble;
        internal static bool inFixedUpdate;
        static float delta;

        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float deltaTime { get { return inFixedUpdate ? fixedDeltaTime : delta; } }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get { return (float)timeDouble; } }
        public static float unscaledTime { get { return (float)unscaledTimeDouble; } }
        /// <summary>
        /// Follows the stepped clock, so it stays fixed within a step, while Unity reads real time
        /// at each call.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)unscaledTimeDouble; } }
        public static int frameCount { get { return Engine.Frame; } }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            delta = dt * timeScale;
            timeDouble += delta;
            unscaledTimeDouble += dt;
        }

        internal static void ResetState()
        {
            timeDouble = unscaledTimeDouble = 0;
            delta = unscaledDeltaTime = 0f;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            inFixedUpdate = false;
        }
    }
}
