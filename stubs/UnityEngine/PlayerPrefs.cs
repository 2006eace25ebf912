// Stand-in for UnityEngine.PlayerPrefs: a JSON file in Application.persistentDataPath, written on each change.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static string loadedFrom;
        static Dictionary<string, string> store;

        static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, string> Store()
        {
            var file = File;
            // Prefs are reread whenever persistentDataPath changes; Unity keeps PlayerPrefs in its
            // own per-product store, not under persistentDataPath.
            if (file != loadedFrom)
            {
                loadedFrom = file;
                store = System.IO.File.Exists(file) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(System.IO.File.ReadAllText(file)) : new Dictionary<string, string>();
            }
            return store;
        }

        static void Save() => System.IO.File.WriteAllText(loadedFrom, JsonConvert.SerializeObject(store));

        public static bool HasKey(string key) => Store().ContainsKey(key);
        public static string GetString(string key, string defaultValue = "") => Store().TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetString(string key, string value) { Store()[key] = value; Save(); }
        public static void DeleteKey(string key) { if (Store().Remove(key)) Save(); }
    }
}
