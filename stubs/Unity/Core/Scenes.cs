// Stand-in for Unity's UnityEngine.SceneManagement: scenes are built by the game's setup code registered by name
// (the stand-in for the build settings); loads finish at the start of a later frame, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Scenes here exist only as a handle and a name in a list; nothing tracks isLoaded, buildIndex
    /// or path, all of which Unity's Scene has, and a scene's root objects are found by scanning
    /// every GameObject.
    /// </summary>
    public enum LoadSceneMode { Single, Additive }

    public struct Scene : IEquatable<Scene>
    {
        internal int handle;
        internal string m_Name;
        internal bool isAsset => handle == -2;
        public string name => m_Name;
        public GameObject[] GetRootGameObjects()
        {
            var self = this;
            return GameObject.All.Where(g => g.transform.parent == null && g.scene == self).ToArray();
        }
        public bool Equals(Scene o) => handle == o.handle;
        public override bool Equals(object o) => o is Scene s && Equals(s);
        public override int GetHashCode() => handle;
        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static readonly List<Scene> loaded = new List<Scene>();
        static readonly List<(AsyncOperation op, string name, LoadSceneMode mode, bool unload)> pending = new List<(AsyncOperation, string, LoadSceneMode, bool)>();
        static int nextHandle = 1;
        static Scene? building;
        static Scene active;

        public static readonly Scene dontDestroyOnLoadScene = new Scene { handle = -1, m_Name = "DontDestroyOnLoad" };
        // Prefabs and other scene-less assets live here: never updated, never found, only cloned.
        public static readonly Scene prefabScene = new Scene { handle = -2, m_Name = "Prefabs" };

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;

        // Stand-in only: registers the setup code that builds the scene `name`.
        public static void Register(string name, Action build) => builders[name] = build;

        // Stand-in only: builds a prefab (a GameObject tree outside every scene, for Instantiate).
        public static GameObject CreatePrefab(string name, Action<GameObject> build = null)
        {
            var previous = building;
            building = prefabScene;
            try
            {
                var go = new GameObject(name);
                build?.Invoke(go);
                return go;
            }
            finally { building = previous; }
        }

        internal static Scene targetScene
        {
            get
            {
                if (building.HasValue) return building.Value;
                if (active.handle == 0) { active = new Scene { handle = nextHandle++, m_Name = "Untitled" }; loaded.Add(active); }
                return active;
            }
        }

        public static int loadedSceneCount => loaded.Count;
        public static Scene GetSceneAt(int index) => loaded[index];

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!builders.ContainsKey(sceneName))
            {
                Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            var op = new AsyncOperation();
            pending.Add((op, sceneName, mode, false));
            return op;
        }

        /// <summary>
        /// Unity refuses to unload the last loaded scene, logging a warning and returning null, but
        /// here that scene is removed and the next object created lands in a fresh Untitled scene.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            if (!loaded.Any(s => s.name == sceneName)) return null;
            var op = new AsyncOperation();
            pending.Add((op, sceneName, LoadSceneMode.Additive, true));
            return op;
        }

        internal static void ProcessPending()
        {
            var list = pending.ToArray();
            pending.Clear();
            foreach (var (op, name, mode, unload) in list)
            {
                if (unload) Unload(loaded.FirstOrDefault(s => s.name == name));
                else Load(name, mode);
                op.Complete();
            }
        }

        static void Unload(Scene scene)
        {
            if (!loaded.Contains(scene)) return;
            foreach (var go in scene.GetRootGameObjects()) Engine.DestroyNow(go);
            loaded.Remove(scene);
            if (active == scene) active = loaded.FirstOrDefault();
            sceneUnloaded?.Invoke(scene);
        }

        static void Load(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (var s in loaded.ToArray()) Unload(s);
            var scene = new Scene { handle = nextHandle++, m_Name = name };
            loaded.Add(scene);
            if (mode == LoadSceneMode.Single || active.handle == 0) active = scene;
            var previous = building;
            building = scene;
            Engine.BeginDefer();
            try { builders[name](); }
            catch (Exception e) { Debug.LogException(e); }
            finally { building = previous; Engine.EndDefer(); }
            sceneLoaded?.Invoke(scene, mode);
        }

        internal static void Reset()
        {
            loaded.Clear(); pending.Clear(); building = null; active = default;
            sceneLoaded = null; sceneUnloaded = null;
        }
    }
}

namespace UnityEngine
{
    /// <summary>
    /// Only isDone is provided; Unity's AsyncOperation also has progress, allowSceneActivation and
    /// a completed event.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }
        internal void Complete() => isDone = true;
    }
}
