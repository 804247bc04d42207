// Stand-in for the Unity engine's PlayerPrefs: a JSON file at $PLAYERPREFS_PATH (default ./playerprefs.json).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };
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
        public static string GetString(string key, string defaultValue = "") => S.strings.TryGetValue(key, out string v) ? v : defaultValue;
        public static void SetInt(string key, int value) { S.strings.Remove(key); S.ints[key] = value; dirty = true; }
        public static void SetString(string key, string value) { S.ints.Remove(key); S.strings[key] = value ?? ""; dirty = true; }
        public static bool HasKey(string key) => S.ints.ContainsKey(key) || S.strings.ContainsKey(key);

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(S, options));
            dirty = false;
        }

        internal static void Flush() { if (dirty) Save(); }
    }
}
