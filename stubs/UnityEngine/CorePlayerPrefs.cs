// Stand-in for the Unity engine's PlayerPrefs: a JSON file at $PLAYERPREFS_PATH (default ./playerprefs.json).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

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

        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true, WriteIndented = true, NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals
        };
        static Store store;
        static bool dirty;

        static string FilePath
        {
            get { string p = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH"); return string.IsNullOrEmpty(p) ? "playerprefs.json" : p; }
        }

        static Store S => store ??= Read();

        static Store Read() => File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath), options) ?? new Store() : new Store();

        public static void Reload() { store = Read(); dirty = false; }

        public static int GetInt(string key, int defaultValue = 0) => S.ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => S.floats.TryGetValue(key, out float v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => S.strings.TryGetValue(key, out string v) ? v : defaultValue;
        public static void SetInt(string key, int value) { DeleteKey(key); S.ints[key] = value; dirty = true; }
        public static void SetFloat(string key, float value) { DeleteKey(key); S.floats[key] = value; dirty = true; }
        public static void SetString(string key, string value) { DeleteKey(key); S.strings[key] = value ?? ""; dirty = true; }
        public static bool HasKey(string key) => S.ints.ContainsKey(key) || S.floats.ContainsKey(key) || S.strings.ContainsKey(key);
        public static void DeleteKey(string key) => dirty |= S.ints.Remove(key) | S.floats.Remove(key) | S.strings.Remove(key);
        public static void DeleteAll() { store = new Store(); dirty = true; }

        public static void Save()
        {
            string dir = Path.GetDirectoryName(Path.GetFullPath(FilePath));
            Directory.CreateDirectory(dir);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(S, options));
            dirty = false;
        }

        internal static void Flush() { if (dirty) Save(); }
    }
}
