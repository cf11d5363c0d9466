// Stand-in for the Unity engine's scene manager and events (Unity is not on these machines).
// As in the engine, a scene asked for loads at the start of the next frame: the objects of the old
// one end, but those kept with DontDestroyOnLoad, then sceneLoaded is raised, where the host builds
// the new scene. A scene not in the build settings is refused with an error, and nothing loads.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { foreach (var call in listeners.ToArray()) call(); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }

        /// <summary>Plain: every root object, those kept with DontDestroyOnLoad too.</summary>
        public GameObject[] GetRootGameObjects() { return EngineLoop.objects.Where(o => o.transform.parent == null).ToArray(); }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        static Scene active;
        static string pending;
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return active; }

        /// <summary>The build settings' scenes, which the host names; as in the engine, no other scene loads.</summary>
        public static readonly List<string> scenesInBuild = new List<string>();

        public static void LoadScene(string sceneName)
        {
            if (!scenesInBuild.Contains(sceneName))
            {
                Debug.Log("error: Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            pending = sceneName;
        }

        internal static void CancelPending() { pending = null; }

        internal static void LoadPending()
        {
            if (pending == null) return;
            string sceneName = pending;
            pending = null;
            foreach (var root in EngineLoop.objects.Where(o => o.transform.parent == null && !o.dontDestroyOnLoad).ToArray()) root.DestroyNow();
            active = new Scene { name = sceneName };
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }
    }
}
