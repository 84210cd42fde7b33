// Stand-in for Unity's UnityEngine.SceneManagement: scenes are built by builders the host registers (Host.RegisterScene).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    internal sealed class SceneData
    {
        static int nextHandle;
        internal readonly string name;
        internal readonly int buildIndex;
        internal readonly int handle = ++nextHandle;
        internal readonly bool isAsset;
        internal bool loaded;
        internal SceneData(string name, int buildIndex, bool isAsset = false) { this.name = name; this.buildIndex = buildIndex; this.isAsset = isAsset; }
        internal List<GameObject> Roots() => Engine.objects.Where(g => g.sceneData == this && !g.destroyed && g.transform.parentT == null).ToList();
    }

    public struct Scene : IEquatable<Scene>
    {
        internal readonly SceneData data;
        internal Scene(SceneData data) { this.data = data; }
        public string name => data?.name;
        public int handle => data?.handle ?? 0;
        public bool IsValid() => data != null && !data.isAsset;
        public GameObject[] GetRootGameObjects() => data == null ? new GameObject[0] : data.Roots().ToArray();
        public static bool operator ==(Scene a, Scene b) => a.data == b.data;
        public static bool operator !=(Scene a, Scene b) => a.data != b.data;
        public bool Equals(Scene o) => data == o.data;
        public override bool Equals(object o) => o is Scene s && Equals(s);
        public override int GetHashCode() => handle;
    }

    public class SceneManager
    {
        sealed class Pending { internal AsyncOperation op; internal string name; internal LoadSceneMode mode; internal SceneData unload; }

        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static readonly List<string> buildOrder = new List<string>();
        static readonly List<SceneData> scenes = new List<SceneData>();
        static readonly List<Pending> pending = new List<Pending>();
        static SceneData active;
        static SceneData keep;

        internal static readonly SceneData assets = new SceneData("(assets)", -1, true);

        public static int sceneCount => scenes.Count;
        public static Scene GetSceneAt(int index) => new Scene(scenes[index]);
        public static Scene GetActiveScene() => new Scene(active);
        public static Scene GetSceneByName(string name) => new Scene(scenes.FirstOrDefault(s => s.name == name));

        // Scene that a GameObject created outside any builder joins.
        internal static SceneData ActiveOrDefault()
        {
            if (active == null)
            {
                active = new SceneData("Untitled", -1) { loaded = true };
                scenes.Add(active);
            }
            return active;
        }

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadSceneAsync(sceneName, mode);
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        // The load happens at the next frame boundary (with allowSceneActivation false it stops at progress 0.9).
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (sceneName == null || !builders.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            var op = new AsyncOperation();
            pending.Add(new Pending { op = op, name = sceneName, mode = mode });
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (scene.data == null || !scenes.Contains(scene.data) || scenes.Count < 2)
            {
                Debug.LogError("Scene to unload is invalid or is the last loaded scene.");
                return null;
            }
            var op = new AsyncOperation();
            pending.Add(new Pending { op = op, unload = scene.data });
            return op;
        }

        internal static void ProcessPending()
        {
            while (pending.Count > 0)
            {
                var p = pending[0];
                if (p.unload == null && !p.op.allowSceneActivation) { p.op.prog = 0.9f; return; }
                pending.RemoveAt(0);
                if (p.unload != null) Unload(p.unload);
                else Load(p.name, p.mode);
                p.op.Complete();
            }
        }

        internal static void Load(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var s in scenes.ToList()) Unload(s);
                active = null;
            }
            // A scene whose builder is registered but that is missing from buildOrder loads with
            // buildIndex -1, whereas in Unity any scene that can be loaded by name has a build
            // index of 0 or more.
            var scene = new SceneData(name, buildOrder.IndexOf(name));
            scenes.Add(scene);
            if (active == null) active = scene;
            var prev = Engine.building;
            Engine.building = scene;
            try { builders[name](); }
            catch (Exception e) { Debug.LogException(e); }
            finally { Engine.building = prev; }
            scene.loaded = true;
            Engine.Refresh(scene.Roots());
        }

        static void Unload(SceneData s)
        {
            foreach (var g in s.Roots()) Engine.DestroyTree(g);
            s.loaded = false;
            scenes.Remove(s);
            if (active == s) active = scenes.FirstOrDefault();
        }

        internal static void KeepOnLoad(Object target)
        {
            var g = target as GameObject ?? (target as Component)?.gameObject;
            if (g == null || g.sceneData == null || g.sceneData.isAsset) return;
            if (g.transform.parentT != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            if (keep == null) keep = new SceneData("DontDestroyOnLoad", -1) { loaded = true };
            foreach (var x in g.Subtree()) x.sceneData = keep;
        }

        internal static void Reset()
        {
            scenes.Clear();
            pending.Clear();
            active = null;
            keep = null;
        }
    }
}
