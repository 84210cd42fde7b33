// Stand-in for Unity's AssetBundle: a bundle file is a zip archive whose entries are its assets (name = entry name without extension).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        readonly Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>();
        readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

        internal static AssetBundle FromBytes(string name, byte[] data)
        {
            try
            {
                var ab = new AssetBundle { name = name };
                using var zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read);
                foreach (var e in zip.Entries.Where(e => e.Name.Length > 0))
                {
                    using var s = e.Open();
                    var ms = new MemoryStream();
                    s.CopyTo(ms);
                    ab.entries[e.FullName] = ms.ToArray();
                }
                return ab;
            }
            catch (InvalidDataException)
            {
                Debug.LogError("Failed to decompress data for the AssetBundle '" + name + "'.");
                return null;
            }
        }

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path)) { Debug.LogError("Unable to open archive file: " + path); return null; }
            return FromBytes(Path.GetFileName(path), File.ReadAllBytes(path));
        }

        // Done at the next frame.
        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            var req = new AssetBundleCreateRequest();
            Engine.nextFrame.Add(() => { req.bundle = LoadFromFile(path); req.Complete(); });
            return req;
        }

        // Entries matched by file name without extension, or by full path with or without extension; case-insensitive.
        IEnumerable<string> Entries(string name) =>
            entries.Keys.Where(k => Path.GetFileNameWithoutExtension(k).Equals(name, StringComparison.OrdinalIgnoreCase)
                || k.Equals(name, StringComparison.OrdinalIgnoreCase)
                || k.Substring(0, k.Length - Path.GetExtension(k).Length).Equals(name, StringComparison.OrdinalIgnoreCase))
            .OrderBy(AssetFiles.Rank);

        public T LoadAsset<T>(string name) where T : Object => LoadAsset(name, typeof(T)) as T;

        public Object LoadAsset(string name, Type type)
        {
            if (destroyed || name == null) return null;
            foreach (var k in Entries(name))
            {
                if (loaded.TryGetValue((k, type), out var o) && o != null) return o;
                o = AssetFiles.Convert(Path.GetFileNameWithoutExtension(k), Path.GetExtension(k), entries[k], type);
                if (o != null) { loaded[(k, type)] = o; return o; }
            }
            return null;
        }

        /// <summary>
        /// Only the main asset is returned, as a one-element array or an empty one. Unity's version
        /// also returns the asset's sub-assets, such as the sprites packed in a texture.
        /// </summary>
        public T[] LoadAssetWithSubAssets<T>(string name) where T : Object
        {
            var a = LoadAsset<T>(name);
            return a == null ? new T[0] : new[] { a };
        }

        // The bundle itself is destroyed; with true, the assets loaded from it too.
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (var o in loaded.Values) o.destroyed = true;
            loaded.Clear();
            destroyed = true;
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundle bundle;
        public AssetBundle assetBundle => bundle;
    }
}
