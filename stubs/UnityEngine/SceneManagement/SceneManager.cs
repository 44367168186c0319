// Stand-in for the Unity engine (not Unity's code): scene loading through the builders the host registered with Engine.RegisterScene.
using System;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return new Scene { name = Engine.activeScene }; }
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Engine.QueueLoad(sceneName, mode); }

        internal static void RaiseLoaded(string name, LoadSceneMode mode)
        {
            if (sceneLoaded != null) sceneLoaded(new Scene { name = name }, mode);
        }
        internal static void ResetState() { sceneLoaded = null; }
    }
}
