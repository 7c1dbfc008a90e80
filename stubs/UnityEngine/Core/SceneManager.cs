// Stand-in for UnityEngine.SceneManagement: scenes are built by the code the host registered.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string sceneName;
        public string name => sceneName;
        public GameObject[] GetRootGameObjects()
        {
            var n = sceneName;
            return Engine.GameObjects.Where(g => g.transform.parent == null && !g.destroyed && SceneManager.SceneOf(g).sceneName == n).ToArray();
        }
        /// <summary>
        /// Scenes compare by name here, unlike Unity, which compares the handle of each loaded
        /// scene.
        /// </summary>
        public static bool operator ==(Scene a, Scene b) => a.sceneName == b.sceneName;
        public static bool operator !=(Scene a, Scene b) => a.sceneName != b.sceneName;
        public override bool Equals(object o) => o is Scene s && s == this;
        public override int GetHashCode() => sceneName?.GetHashCode() ?? 0;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { sceneName = Engine.ActiveSceneName };
        internal static Scene SceneOf(GameObject go)
            => new Scene { sceneName = go.transform.root.gameObject.sceneKind == SceneKind.DontDestroyOnLoad ? "DontDestroyOnLoad" : go.IsAsset ? "" : Engine.ActiveSceneName };

        /// <summary>As in Unity, the load happens at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);
    }
}
