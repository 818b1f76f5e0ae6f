// Stand-in for Unity: SceneManager (scene changes at the end of the frame; the host builds each scene in sceneLoaded)
using System;
using UnityEngine.Events;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        public event Action<AsyncOperation> completed;
        internal void Complete() { isDone = true; progress = 1f; completed?.Invoke(this); }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public bool isLoaded => name != null;
        public int buildIndex => -1;
        public bool IsValid() => name != null;
    }

    public static class SceneManager
    {
        static Scene active = new Scene { name = "" };
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;

        public static Scene GetActiveScene() => active;

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation { progress = 0.9f };
            Loop.endOfFrameWork += () =>
            {
                Scene old = active;
                Loop.DestroySceneObjects();
                sceneUnloaded?.Invoke(old);
                active = new Scene { name = sceneName };
                // The mode argument is ignored here: scene objects are always destroyed and
                // sceneLoaded always gets Single. In Unity, Additive keeps the current scene
                // loaded.
                try { sceneLoaded?.Invoke(active, LoadSceneMode.Single); }
                catch (Exception e) { Debug.LogException(e); }
                op.Complete();
            };
            return op;
        }
        public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName);
    }
}
