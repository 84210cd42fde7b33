// Stand-in for Unity's Resources and TextAsset: assets read from the folder the host sets; prefabs come from host builders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(string name, byte[] bytes) { this.name = name; data = bytes; }
        public string text => Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
        public byte[] bytes => data;
        public override string ToString() => text;
    }

    // Turns a file (from the Resources folder or an asset bundle) into an asset of the asked type, or null.
    internal static class AssetFiles
    {
        static readonly string[] order = { ".png", ".json", ".txt", ".bytes", ".wav" };

        internal static int Rank(string file) { int i = Array.IndexOf(order, Path.GetExtension(file).ToLowerInvariant()); return i < 0 ? order.Length : i; }

        internal static Object Convert(string name, string ext, byte[] bytes, Type type)
        {
            ext = ext.ToLowerInvariant();
            bool image = ext == ".png", wav = ext == ".wav";
            if (type == typeof(Video.VideoClip)) return Video.VideoClip.FromFile(name, ext, bytes);
            if (type == typeof(Object)) type = image ? typeof(Texture2D) : wav ? typeof(AudioClip) : typeof(TextAsset);
            // Unity returns a Sprite only for a texture imported as a sprite; here any PNG gives
            // one, with a centred pivot and 100 pixels per unit, and PNG is the only image type
            // decoded.
            if (image && (type == typeof(Texture2D) || type == typeof(Texture) || type == typeof(Sprite)))
            {
                var tex = new Texture2D(2, 2) { name = name };
                if (!tex.LoadImage(bytes)) { Debug.LogError("Could not decode image " + name + ext); return null; }
                if (type != typeof(Sprite)) return tex;
                var s = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                s.name = name;
                return s;
            }
            if (wav && type == typeof(AudioClip)) return AudioClip.FromWav(name, bytes);
            // Any file that is not .png or .wav comes back as a TextAsset, a .jpg for example,
            // whereas Unity imports other image and audio files as textures and clips.
            if (!image && !wav && type == typeof(TextAsset)) return new TextAsset(name, bytes);
            return null;
        }
    }

    public class Resources
    {
        internal static string folder = "Resources";
        internal static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            var key = (path.ToLowerInvariant(), systemTypeInstance);
            if (cache.TryGetValue(key, out var o) && o != null) return o;
            o = Prefab(path, systemTypeInstance);
            if (o == null)
                foreach (var f in Candidates(path).OrderBy(AssetFiles.Rank))
                    if ((o = AssetFiles.Convert(Path.GetFileNameWithoutExtension(f), Path.GetExtension(f), File.ReadAllBytes(f), systemTypeInstance)) != null) break;
            if (o != null) cache[key] = o;
            return o;
        }

        // A folder gives every asset under it; a file path gives that file's asset.
        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var result = new List<Object>();
            var dir = FindDir(path);
            var files = dir != null ? Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Where(f => !f.EndsWith(".meta")).ToList() : Candidates(path);
            foreach (var f in files)
            {
                var rel = Path.GetRelativePath(folder, f).Replace('\\', '/');
                var o = Load(rel.Substring(0, rel.Length - Path.GetExtension(rel).Length), systemTypeInstance);
                if (o != null && !result.Contains(o)) result.Add(o);
            }
            string prefix = path.TrimEnd('/') + "/";
            foreach (var p in prefabBuilders.Keys.Where(k => k.Equals(path, StringComparison.OrdinalIgnoreCase) || k.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)))
            {
                var o = Load(p, systemTypeInstance);
                if (o != null && !result.Contains(o)) result.Add(o);
            }
            return result.ToArray();
        }

        // A registered prefab: built once into a hidden, never-awoken prototype.
        static Object Prefab(string path, Type type)
        {
            if (!type.IsAssignableFrom(typeof(GameObject)) || !prefabBuilders.TryGetValue(path, out var builder)) return null;
            if (prefabs.TryGetValue(path, out var go) && go != null) return go;
            var prev = Engine.building;
            Engine.building = SceneManager.assets;
            try { go = builder(); }
            finally { Engine.building = prev; }
            if (go != null) prefabs[path] = go;
            return go;
        }

        static string FindDir(string path)
        {
            string dir = folder;
            foreach (var part in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
            {
                if (!Directory.Exists(dir)) return null;
                dir = Directory.GetDirectories(dir).FirstOrDefault(d => Path.GetFileName(d).Equals(part, StringComparison.OrdinalIgnoreCase));
                if (dir == null) return null;
            }
            return Directory.Exists(dir) ? dir : null;
        }

        // Files named path (any extension but .meta), matched case-insensitively as Unity does.
        static List<string> Candidates(string path)
        {
            int i = path.LastIndexOf('/');
            var dir = i < 0 ? folder : FindDir(path.Substring(0, i));
            string file = path.Substring(i + 1);
            if (dir == null || !Directory.Exists(dir)) return new List<string>();
            return Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta") && Path.GetFileNameWithoutExtension(f).Equals(file, StringComparison.OrdinalIgnoreCase)).ToList();
        }

        internal static void Reset()
        {
            cache.Clear();
            prefabs.Clear();
        }
    }
}
