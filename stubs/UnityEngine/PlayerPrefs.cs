// Stand-in for Unity: PlayerPrefs kept in a JSON file (PLAYERPREFS_PATH, else the user's local data folder)
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        static Store store;
        static readonly object gate = new object();

        public static string Path
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
                if (!string.IsNullOrEmpty(p)) return p;
                return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "UnityStandIn", "playerprefs.json");
            }
        }

        // Stand-in only: forget what is in memory; the next call reads the file (Path) again.
        public static void Reload() { lock (gate) store = null; }

        static Store S
        {
            get
            {
                if (store != null) return store;
                string p = Path;
                store = File.Exists(p) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(p)) ?? new Store() : new Store();
                return store;
            }
        }

        static void Write()
        {
            string p = Path;
            string dir = System.IO.Path.GetDirectoryName(p);
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllText(p, JsonConvert.SerializeObject(S, Formatting.Indented));
        }

        public static int GetInt(string key, int defaultValue = 0) { lock (gate) return S.ints.TryGetValue(key, out var v) ? v : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { lock (gate) return S.floats.TryGetValue(key, out var v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { lock (gate) return S.strings.TryGetValue(key, out var v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { lock (gate) { Remove(key); S.ints[key] = value; Write(); } }
        public static void SetFloat(string key, float value) { lock (gate) { Remove(key); S.floats[key] = value; Write(); } }
        public static void SetString(string key, string value) { lock (gate) { Remove(key); S.strings[key] = value ?? ""; Write(); } }
        public static bool HasKey(string key) { lock (gate) return S.ints.ContainsKey(key) || S.floats.ContainsKey(key) || S.strings.ContainsKey(key); }
        public static void DeleteKey(string key) { lock (gate) { Remove(key); Write(); } }
        public static void DeleteAll() { lock (gate) { store = new Store(); Write(); } }
        public static void Save() { lock (gate) Write(); }

        static void Remove(string key) { S.ints.Remove(key); S.floats.Remove(key); S.strings.Remove(key); }
    }
}
