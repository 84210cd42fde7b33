// Stand-in for the Unity editor/player host: the calls a host program (example/, tests) uses to drive the stand-in engine.
using System;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        // Set by Application.Quit (after OnApplicationQuit has run); Frames() stops when it is set.
        public static bool QuitRequested { get; set; }

        public static void SetFolders(string resources, string streamingAssets, string persistent)
        {
            Resources.folder = resources;
            Resources.Reset();
            Application.streamingAssetsPath = streamingAssets;
            Application.persistentDataPath = persistent;
            Application.dataPath = Path.GetDirectoryName(Path.GetFullPath(resources));
            PlayerPrefs.Reset();
        }

        // The builder creates the scene's objects; they belong to that scene and get Awake/OnEnable when it returns.
        public static void RegisterScene(string name, Action builder)
        {
            if (!SceneManager.buildOrder.Contains(name)) SceneManager.buildOrder.Add(name);
            SceneManager.builders[name] = builder;
        }

        // Resources.Load(resourcesPath) returns the object the builder makes (built once, kept as a hidden prototype).
        public static void RegisterPrefab(string resourcesPath, Func<GameObject> builder) => Resources.prefabBuilders[resourcesPath] = builder;

        // Loads the scene at once (Single), outside any frame: Awake/OnEnable run now, Start on the first Frame().
        public static void LoadFirstScene(string name)
        {
            if (!SceneManager.builders.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' is not registered.");
            SceneManager.Load(name, LoadSceneMode.Single);
        }

        public static void Frame() => Engine.Frame();

        public static void Frames(int n)
        {
            for (int i = 0; i < n && !QuitRequested; i++) Engine.Frame();
        }

        // A key down for the next frame only (up the frame after).
        public static void PressKey(KeyCode k) => Input.Press(k);
        public static void HoldKey(KeyCode k, bool held) => Input.Hold(k, held);
        public static void MouseButton(int b, bool held) => Input.Hold(KeyCode.Mouse0 + b, held);

        // A click through the event system (raycaster, CanvasGroup and EventSystem state decide if it lands); true if delivered.
        public static bool Click(GameObject target, int button = 0) => EventSystems.EventSystem.HostClick(target, button);

        // A drag of source dropped on target through the event system; true if the drop was delivered.
        public static bool Drag(GameObject source, GameObject target, int button = 0) => EventSystems.EventSystem.HostDrag(source, target, button);

        // What the editor does when a component is added: runs its Reset() (any visibility, base classes included).
        public static void EditorReset(Component c)
        {
            for (var t = c.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                var m = t.GetMethod("Reset", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m == null) continue;
                try { m.Invoke(c, null); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
                return;
            }
        }

        // Destroys every object and scene and kills tweens, clears time, input, PlayerPrefs and resource caches; registrations stay.
        public static void Reset()
        {
            DG.Tweening.DOTween.KillAll();
            Engine.Reset();
            SceneManager.Reset();
            Resources.Reset();
            Rigidbody.Reset();
            PlayerPrefs.Reset();
            Input.Reset();
            Time.Reset();
            Screen.Reset();
            Debug.ResetLogger();
            RenderTexture.active = null;
            QuitRequested = false;
        }
    }
}
