// Stand-in for the Unity engine: PlayerPrefs, kept in PlayerPrefs.json under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>Ints, floats and strings in PlayerPrefs.json in Application.persistentDataPath (read lazily, re-read when that
    /// folder changes); every change is written at once.</summary>
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }
        static Store s_store;
        static string s_file;
        static readonly object s_lock = new object();

        static Store Get()
        {
            string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
            if (s_store == null || s_file != file)
            {
                s_file = file;
                s_store = null;
                try { if (File.Exists(file)) s_store = JsonSerializer.Deserialize<Store>(File.ReadAllText(file)); }
                catch (Exception e) { Debug.LogWarning("PlayerPrefs: unreadable " + file + ": " + e.Message); }
                if (s_store == null) s_store = new Store();
            }
            return s_store;
        }
        static void Write() { File.WriteAllText(s_file, JsonSerializer.Serialize(s_store)); }
        internal static void Reset() { lock (s_lock) { s_store = null; s_file = null; } }

        static void Put(string key, int? i, float? f, string s)
        {
            lock (s_lock)
            {
                Store st = Get();
                st.ints.Remove(key); st.floats.Remove(key); st.strings.Remove(key);
                if (i.HasValue) st.ints[key] = i.Value; else if (f.HasValue) st.floats[key] = f.Value; else st.strings[key] = s ?? "";
                Write();
            }
        }

        public static void SetInt(string key, int value) { Put(key, value, null, null); }
        public static void SetFloat(string key, float value) { Put(key, null, value, null); }
        public static void SetString(string key, string value) { Put(key, null, null, value); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { lock (s_lock) { int v; return Get().ints.TryGetValue(key, out v) ? v : defaultValue; } }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { lock (s_lock) { float v; return Get().floats.TryGetValue(key, out v) ? v : defaultValue; } }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { lock (s_lock) { string v; return Get().strings.TryGetValue(key, out v) ? v : defaultValue; } }
        public static void DeleteAll() { lock (s_lock) { Get(); s_store = new Store(); Write(); } }
        public static void Save() { lock (s_lock) { Get(); Write(); } }
    }
}
