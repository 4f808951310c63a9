// Stand-in for the Unity engine: PlayerPrefs, kept in memory and saved to <persistentDataPath>/prefs.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        // Each key holds a string, an int or a float; setting a key replaces whatever type it held.
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
        class Store
        {
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
        }
        static readonly JsonSerializerOptions opts = new JsonSerializerOptions { WriteIndented = true, NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals };
        static string FilePath => Path.Combine(Application.persistentDataPath, "prefs.json");

        public static bool HasKey(string key) => prefs.ContainsKey(key);
        public static void DeleteKey(string key) { prefs.Remove(key); }
        public static void DeleteAll() { prefs.Clear(); }
        public static void SetString(string key, string value) { prefs[key] = value ?? ""; }
        public static void SetInt(string key, int value) { prefs[key] = value; }
        public static void SetFloat(string key, float value) { prefs[key] = value; }
        public static string GetString(string key, string defaultValue = "") => prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => prefs.TryGetValue(key, out var v) && v is float f ? f : defaultValue;

        /// <summary>
        /// Keys are written to a JSON file under Application.persistentDataPath, whereas Unity
        /// keeps them in a platform store such as the Windows registry.
        /// </summary>
        public static void Save()
        {
            var st = new Store();
            foreach (var kv in prefs)
            {
                if (kv.Value is string s) st.strings[kv.Key] = s;
                else if (kv.Value is int i) st.ints[kv.Key] = i;
                else st.floats[kv.Key] = (float)kv.Value;
            }
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(st, opts));
        }

        // Replaces what is in memory with the saved file (nothing when there is none).
        public static void Load()
        {
            // Unity has no Load and reads saved keys at startup; here saved keys are not seen
            // until Load is called.
            prefs.Clear();
            if (!File.Exists(FilePath)) return;
            Store st;
            try { st = JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath), opts); }
            catch (JsonException e) { Debug.LogWarning("PlayerPrefs: unreadable " + FilePath + ": " + e.Message); return; }
            if (st == null) return;
            foreach (var kv in st.strings ?? new Dictionary<string, string>()) prefs[kv.Key] = kv.Value;
            foreach (var kv in st.ints ?? new Dictionary<string, int>()) prefs[kv.Key] = kv.Value;
            foreach (var kv in st.floats ?? new Dictionary<string, float>()) prefs[kv.Key] = kv.Value;
        }
    }
}
