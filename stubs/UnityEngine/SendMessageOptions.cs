// Stand-in for the Unity engine (not Unity's code): whether SendMessage needs a receiver.
namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
