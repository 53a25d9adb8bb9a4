// Stand-in for the Unity engine: UnityEngine.SceneManagement (scenes made by builders registered with EngineLoop).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Loaded scenes are SceneData records in a list, one of them active, and Scene wraps a record
    /// and compares by reference. Load and unload calls only queue an AsyncOperation for
    /// ProcessQueue to run at frame start. A load calls the builder registered under that scene
    /// name while s_building points at the new scene, so objects made then land in it.
    /// </summary>
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    internal sealed class SceneData
    {
        static int s_next;
        public readonly string name;
        public readonly int handle = ++s_next;
        public int buildIndex = -1;
        public bool loaded = true;
        public SceneData(string name) { this.name = name; }
    }

    public struct Scene
    {
        internal readonly SceneData d;
        internal Scene(SceneData data) { d = data; }
        public string name => d?.name;
        public int buildIndex => d?.buildIndex ?? -1;
        public bool isLoaded => d != null && d.loaded;
        public int handle => d?.handle ?? 0;
        public bool IsValid() => d != null;
        public GameObject[] GetRootGameObjects()
        {
            var l = new List<GameObject>();
            foreach (var g in EngineLoop.LiveObjects()) if (g._scene == d && g.transform.parent is null) l.Add(g);
            return l.ToArray();
        }
        public static bool operator ==(Scene a, Scene b) => a.d == b.d;
        public static bool operator !=(Scene a, Scene b) => a.d != b.d;
        public override bool Equals(object o) => o is Scene s && s.d == d;
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        internal static readonly List<SceneData> s_loaded = new();
        internal static SceneData s_active, s_building;
        internal static readonly SceneData DontDestroyScene = new SceneData("DontDestroyOnLoad");
        internal static readonly List<(AsyncOperation op, bool async)> s_ops = new();

        static SceneManager() { Reset(); }
        internal static SceneData TargetScene => s_building ?? s_active;
        internal static void Reset()
        {
            s_loaded.Clear(); s_ops.Clear(); s_building = null;
            s_active = new SceneData("Untitled");
            s_loaded.Add(s_active);
        }

        public static int sceneCount => s_loaded.Count;
        public static Scene GetSceneAt(int index) => new Scene(s_loaded[index]);
        public static Scene GetActiveScene() => new Scene(s_active);
        public static Scene GetSceneByName(string name)
        {
            for (int i = s_loaded.Count - 1; i >= 0; i--) if (s_loaded[i].name == name) return new Scene(s_loaded[i]);
            return default;
        }
        public static bool SetActiveScene(Scene scene)
        {
            if (scene.d == null || !scene.d.loaded) return false;
            s_active = scene.d;
            return true;
        }

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Queue(sceneName, mode, false);
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => Queue(sceneName, mode, true);

        static AsyncOperation Queue(string sceneName, LoadSceneMode mode, bool async)
        {
            if (!EngineLoop.s_sceneBuilders.TryGetValue(sceneName ?? "", out var builder))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            var op = new AsyncOperation();
            op.activate = () => Load(sceneName, builder, mode);
            s_ops.Add((op, async));
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            // Unity refuses to unload the last loaded scene. Here that unload is queued like any
            // other, and once it runs no scene is left and s_active becomes null.
            if (scene.d == null || !scene.d.loaded) { Debug.LogError("Scene to unload is invalid"); return null; }
            var op = new AsyncOperation();
            op.activate = () => Unload(scene.d);
            s_ops.Add((op, true));
            return op;
        }

        // Runs at the start of a frame: loads and unloads in request order; an async load waits for allowSceneActivation.
        internal static void ProcessQueue()
        {
            while (s_ops.Count > 0)
            {
                var (op, async) = s_ops[0];
                if (async)
                {
                    if (op.createdFrame >= Time.frameCount) return;
                    op.progress = 0.9f;
                    if (!op.allowSceneActivation) return;
                }
                s_ops.RemoveAt(0);
                op.activate();
                op.Complete();
            }
        }

        static void Load(string name, Action builder, LoadSceneMode mode)
        {
            var d = new SceneData(name) { buildIndex = EngineLoop.s_sceneOrder.IndexOf(name) };
            if (mode == LoadSceneMode.Single)
                foreach (var old in s_loaded.ToArray()) Unload(old);
            s_loaded.Add(d);
            if (mode == LoadSceneMode.Single || s_active == null) s_active = d;
            var prev = s_building;
            s_building = d;
            EngineLoop.BeginDefer();
            try { builder(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { s_building = prev; EngineLoop.EndDefer(); }
        }

        static void Unload(SceneData d)
        {
            foreach (var g in EngineLoop.LiveObjects())
                if (g._scene == d && g.transform.parent is null)
                {
                    if (g.hideFlags.HasFlag(HideFlags.DontSave)) g._scene = DontDestroyScene;
                    else EngineLoop.DestroyNow(g);
                }
            d.loaded = false;
            s_loaded.Remove(d);
            if (s_active == d) s_active = s_loaded.Count > 0 ? s_loaded[0] : null;
        }
    }
}
