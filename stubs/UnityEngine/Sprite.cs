// Stand-in for the Unity engine (not Unity's code): a blank sprite asset; only its name is kept.
namespace UnityEngine
{
    public class Sprite : Object
    {
    }
}
