// Stand-in for Unity's scene manager (UnityEngine.SceneManagement), written for the scripts in src/. Not Unity's
// code: a load takes effect at the end of the frame, every object goes, and sceneLoaded lets the host build the scene.
using UnityEngine.Events;
using UnityEngine.PlayerLoop;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode
    {
        Single,
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => new Scene { name = Engine.sceneName };

        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;

        internal static void RaiseLoaded(Scene scene) => sceneLoaded?.Invoke(scene, LoadSceneMode.Single);

        internal static void ClearHandlers() => sceneLoaded = null;
    }
}
