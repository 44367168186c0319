// Stand-in for the Unity engine (not Unity's code): base of the values a coroutine yields.
namespace UnityEngine
{
    public class YieldInstruction { }
}
