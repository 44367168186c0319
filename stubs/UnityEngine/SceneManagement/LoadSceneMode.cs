// Stand-in for the Unity engine (not Unity's code): how a scene is loaded.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }
}
