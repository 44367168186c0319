// Stand-in for the Unity engine (not Unity's code): waits a number of seconds of unscaled time.
namespace UnityEngine
{
    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }
}
