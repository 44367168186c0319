// Stand-in for the Unity engine (not Unity's code): a loaded scene, known by its name.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }
}
