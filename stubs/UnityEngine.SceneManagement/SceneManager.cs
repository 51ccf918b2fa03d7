// Stand-in for UnityEngine.SceneManagement.SceneManager: loads scenes from their data files (Resources/Scenes/<name>.json), single or additive, over the next frames.
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static int sceneCount => Engine.Scenes.Count;

        public static Scene GetSceneAt(int index) => new Scene(Engine.Scenes[index]);

        /// <summary>
        /// Matches the exact name only; Unity also accepts a scene path or its last part.
        /// </summary>
        public static Scene GetSceneByName(string name) => new Scene(Engine.Scenes.FirstOrDefault(s => s.name == name));

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode) => Engine.QueueLoad(sceneName, mode);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => Engine.QueueLoad(sceneName, mode);

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));

        public static AsyncOperation UnloadSceneAsync(Scene scene) => scene.record == null ? null : Engine.QueueUnload(scene.record);
    }
}
