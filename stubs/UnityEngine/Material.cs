// Stand-in for the Unity engine (not Unity's code): a material asset; only its name is kept.
namespace UnityEngine
{
    public class Material : Object
    {
    }
}
