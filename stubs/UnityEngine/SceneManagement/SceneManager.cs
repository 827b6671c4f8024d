// Stand-in for UnityEngine.SceneManagement (engine not available outside Unity). Scene files are not
// written: a scene is registered by name with the code that creates its objects (RegisterScene).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    internal sealed class SceneData
    {
        static int s_NextHandle;
        public readonly int handle = ++s_NextHandle;
        public string name;
        public string path;
        public int buildIndex;
        public bool isLoaded;
        public readonly List<GameObject> roots = new List<GameObject>();
    }

    public struct Scene : IEquatable<Scene>
    {
        internal readonly SceneData m_Data;

        internal Scene(SceneData data) { m_Data = data; }

        public int handle => m_Data?.handle ?? 0;
        public string name => m_Data?.name;
        public string path => m_Data?.path;
        public int buildIndex => m_Data?.buildIndex ?? -1;
        public bool isLoaded => m_Data != null && m_Data.isLoaded;
        public int rootCount => m_Data == null ? 0 : m_Data.roots.Count;

        public bool IsValid() => m_Data != null;

        public GameObject[] GetRootGameObjects() => m_Data == null ? new GameObject[0] : m_Data.roots.ToArray();

        public void GetRootGameObjects(List<GameObject> rootGameObjects)
        {
            rootGameObjects.Clear();
            if (m_Data != null) rootGameObjects.AddRange(m_Data.roots);
        }

        public static bool operator ==(Scene lhs, Scene rhs) => lhs.handle == rhs.handle;
        public static bool operator !=(Scene lhs, Scene rhs) => lhs.handle != rhs.handle;
        public bool Equals(Scene other) => handle == other.handle;
        public override bool Equals(object other) => other is Scene s && Equals(s);
        public override int GetHashCode() => handle;
    }

    public static class SceneUtility
    {
        public static string GetScenePathByBuildIndex(int buildIndex) =>
            buildIndex >= 0 && buildIndex < SceneManager.s_Build.Count ? SceneManager.s_Build[buildIndex].path : "";

        public static int GetBuildIndexByScenePath(string scenePath) => SceneManager.FindBuildIndex(scenePath);
    }

    public static class SceneManager
    {
        internal static readonly List<(string name, string path, Action populate)> s_Build = new List<(string, string, Action)>();
        static readonly List<SceneData> s_Loaded = new List<SceneData>();
        static readonly List<(AsyncOperation op, bool load, int index, LoadSceneMode mode, SceneData target)> s_Pending =
            new List<(AsyncOperation, bool, int, LoadSceneMode, SceneData)>();
        static SceneData s_Active;
        static SceneData s_DontDestroy;
        static SceneData s_Populating;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        // Stand-in only: adds a scene to the build settings (build index = registration order, path
        // "Assets/Scenes/<name>.unity"). Loading it calls populate; each root GameObject created during
        // populate belongs to that scene, and their Awake/OnEnable run once populate has returned.
        // Registering a name again replaces its populate and keeps its build index.
        public static void RegisterScene(string name, Action populate)
        {
            string path = "Assets/Scenes/" + name + ".unity";
            for (int i = 0; i < s_Build.Count; i++)
                if (s_Build[i].name == name) { s_Build[i] = (name, path, populate); return; }
            s_Build.Add((name, path, populate));
        }

        public static int sceneCount => s_Loaded.Count;
        public static int sceneCountInBuildSettings => s_Build.Count;

        internal static SceneData ActiveSceneData
        {
            get
            {
                if (s_Active == null)
                {
                    s_Active = new SceneData { name = "Untitled", path = "", buildIndex = -1, isLoaded = true };
                    s_Loaded.Add(s_Active);
                }
                return s_Active;
            }
        }

        public static Scene GetActiveScene() => new Scene(ActiveSceneData);

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded || scene.m_Data == s_DontDestroy) return false;
            Scene old = new Scene(s_Active);
            s_Active = scene.m_Data;
            if (old != scene) activeSceneChanged?.Invoke(old, scene);
            return true;
        }

        public static Scene GetSceneAt(int index) => new Scene(s_Loaded[index]);

        public static Scene GetSceneByName(string name)
        {
            foreach (SceneData s in s_Loaded)
                if (string.Equals(s.name, name, StringComparison.OrdinalIgnoreCase) || string.Equals(s.path, name, StringComparison.OrdinalIgnoreCase)) return new Scene(s);
            return default;
        }

        public static Scene GetSceneByPath(string scenePath)
        {
            foreach (SceneData s in s_Loaded)
                if (string.Equals(s.path, scenePath, StringComparison.OrdinalIgnoreCase)) return new Scene(s);
            return default;
        }

        public static Scene GetSceneByBuildIndex(int buildIndex)
        {
            foreach (SceneData s in s_Loaded)
                if (s.buildIndex == buildIndex) return new Scene(s);
            return default;
        }

        internal static int FindBuildIndex(string nameOrPath)
        {
            if (string.IsNullOrEmpty(nameOrPath)) return -1;
            for (int i = 0; i < s_Build.Count; i++)
            {
                string p = s_Build[i].path;
                if (string.Equals(s_Build[i].name, nameOrPath, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(p, nameOrPath, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(p.Substring(0, p.Length - ".unity".Length), nameOrPath, StringComparison.OrdinalIgnoreCase)) return i;
            }
            return -1;
        }

        static int Resolve(string sceneName)
        {
            int i = FindBuildIndex(sceneName);
            if (i < 0) Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            return i;
        }

        // ---- loading ----

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            int i = Resolve(sceneName);
            if (i >= 0) Queue(null, true, i, mode, null);
        }

        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= s_Build.Count)
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings.");
            else Queue(null, true, sceneBuildIndex, mode, null);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            int i = Resolve(sceneName);
            return i < 0 ? null : Queue(new AsyncOperation(), true, i, mode, null);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (sceneBuildIndex >= 0 && sceneBuildIndex < s_Build.Count) return Queue(new AsyncOperation(), true, sceneBuildIndex, mode, null);
            Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings.");
            return null;
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            // Unlike Unity, which throws an ArgumentException here and also refuses to unload the
            // last loaded scene, this logs and returns null, and unloading the last scene is
            // allowed, after which GetActiveScene creates a fresh Untitled scene.
            if (!scene.isLoaded || scene.m_Data == s_DontDestroy)
            {
                Debug.LogError("Scene to unload is invalid");
                return null;
            }
            return Queue(new AsyncOperation(), false, -1, LoadSceneMode.Additive, scene.m_Data);
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) => UnloadSceneAsync(GetSceneByBuildIndex(sceneBuildIndex));

        static AsyncOperation Queue(AsyncOperation op, bool load, int index, LoadSceneMode mode, SceneData target)
        {
            s_Pending.Add((op, load, index, mode, target));
            return op;
        }

        // Called by the Host at the start of each frame: plain loads finish now; asynchronous ones go one
        // at a time, a load taking a few frames to reach 0.9 and waiting there until allowSceneActivation.
        internal static void ProcessOperations()
        {
            for (int i = 0; i < s_Pending.Count; i++)
            {
                if (s_Pending[i].op != null) continue;
                var p = s_Pending[i];
                s_Pending.RemoveAt(i--);
                LoadNow(p.index, p.mode);
            }
            if (s_Pending.Count == 0) return;
            var head = s_Pending[0];
            AsyncOperation op = head.op;
            if (head.load)
            {
                if (op.m_Progress < 0.9f)
                {
                    // Progress climbs a fixed 0.3 per frame, from 0 to 0.3, 0.6 and then 0.9 after
                    // three frames, whatever the scene, unlike Unity, where it follows the real
                    // loading.
                    op.m_Progress = Math.Min(0.9f, op.m_Progress + 0.3f);
                    return;
                }
                if (!op.allowSceneActivation) return;
                s_Pending.RemoveAt(0);
                LoadNow(head.index, head.mode);
            }
            else
            {
                // An unload finishes on the first frame it heads the queue, unlike Unity, where it
                // takes as long as the unload does.
                s_Pending.RemoveAt(0);
                if (head.target.isLoaded) Unload(head.target);
            }
            op.Complete();
        }

        internal static void LoadNow(int index, LoadSceneMode mode)
        {
            var entry = s_Build[index];
            if (mode == LoadSceneMode.Single)
                foreach (SceneData s in s_Loaded.ToArray()) Unload(s);
            var data = new SceneData { name = entry.name, path = entry.path, buildIndex = index };
            s_Loaded.Add(data);
            Scene old = new Scene(s_Active);
            if (mode == LoadSceneMode.Single || s_Active == null) s_Active = data;
            SceneData outer = s_Populating;
            s_Populating = data;
            Host.BeginDefer();
            try
            {
                entry.populate?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                s_Populating = outer;
                data.isLoaded = true;
                Host.s_Deferred.InsertRange(0, data.roots);
                Host.EndDefer();
            }
            Scene scene = new Scene(data);
            if (s_Active == data && old != scene) activeSceneChanged?.Invoke(old, scene);
            // as Unity does, an exception in one handler is logged and the others still run
            foreach (Action<Scene, LoadSceneMode> handler in sceneLoaded?.GetInvocationList() ?? new Delegate[0])
            {
                try { handler(scene, mode); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        static void Unload(SceneData s)
        {
            foreach (GameObject go in s.roots.ToArray()) Object.DestroyNow(go);
            s.roots.Clear();
            s.isLoaded = false;
            s_Loaded.Remove(s);
            if (s_Active == s) s_Active = s_Loaded.Count > 0 ? s_Loaded[0] : null;
            sceneUnloaded?.Invoke(new Scene(s));
        }

        // ---- objects ----

        internal static void PlaceNew(GameObject go)
        {
            if (Host.s_PrefabDepth > 0) go.m_IsAsset = true;
            else AddRoot(s_Populating ?? ActiveSceneData, go);
        }

        internal static void AddRoot(SceneData scene, GameObject go)
        {
            go.m_Scene = scene;
            scene.roots.Add(go);
        }

        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            if (go is null || !scene.isLoaded) throw new ArgumentException("Scene or GameObject is invalid.");
            if (!(go.transform.m_Parent is null)) throw new ArgumentException("Gameobject is not a root in a scene");
            go.transform.Detach();
            AddRoot(scene.m_Data, go);
        }

        internal static void MoveToDontDestroyOnLoad(GameObject go)
        {
            if (go.IsAsset) return;
            if (s_DontDestroy == null) s_DontDestroy = new SceneData { name = "DontDestroyOnLoad", path = "", buildIndex = -1, isLoaded = true };
            if (go.m_Scene == s_DontDestroy) return;
            go.transform.Detach();
            AddRoot(s_DontDestroy, go);
        }

        internal static void Reset()
        {
            s_Build.Clear();
            s_Loaded.Clear();
            s_Pending.Clear();
            s_Active = null;
            s_DontDestroy = null;
            s_Populating = null;
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
        }
    }
}
