// Stand-in for the Unity engine (not Unity's code): the global random generator (ints exclude max, floats include it).
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();

        public static void InitState(int seed) { rng = new System.Random(seed); }
        static double Unit() { return rng.Next(0, int.MaxValue) / (double)(int.MaxValue - 1); }
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (float)(Unit() * ((double)maxInclusive - minInclusive));
        }
        public static int Range(int minInclusive, int maxExclusive)
        {
            return maxExclusive <= minInclusive ? minInclusive : rng.Next(minInclusive, maxExclusive);
        }

        internal static void ResetState() { rng = new System.Random(); }
    }
}
