// Stand-in for Unity's PlayerPrefs: kept in PlayerPrefs.json in persistentDataPath, written on every change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public class PlayerPrefs
    {
        static Dictionary<string, string> store;
        static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, string> Data
        {
            get
            {
                if (store == null)
                {
                    try { store = System.IO.File.Exists(File) ? JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(File)) : null; }
                    catch (JsonException) { store = null; }
                    store ??= new Dictionary<string, string>();
                }
                return store;
            }
        }

        /// <summary>
        /// Every SetString writes the file at once here, whereas Unity keeps changes in memory
        /// until Save is called or the application quits.
        /// </summary>
        public static void SetString(string key, string value) { Data[key] = value; Save(); }
        public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out var v) ? v : defaultValue;
        public static bool HasKey(string key) => Data.ContainsKey(key);

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            System.IO.File.WriteAllText(File, JsonSerializer.Serialize(Data));
        }

        internal static void Reset() { store = null; }
    }
}
