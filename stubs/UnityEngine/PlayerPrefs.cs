// Stand-in for Unity's PlayerPrefs (UnityEngine is not here): kept for real in a JSON file (setting PLAYERPREFS_FILE).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Each Set and each successful DeleteKey rewrites the whole file at once. Unity instead writes
    /// on Save or at quit. A file that can't be read is logged and treated as empty.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> data;
        static string File => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.json";

        static Dictionary<string, JsonElement> Data
        {
            get
            {
                if (data != null) return data;
                try { data = System.IO.File.Exists(File) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(System.IO.File.ReadAllText(File)) : null; }
                catch (Exception e) { Debug.LogWarning("PlayerPrefs: " + e.Message); }
                return data ??= new Dictionary<string, JsonElement>();
            }
        }

        static void Set(string key, object value) { Data[key] = JsonSerializer.SerializeToElement(value); Save(); }
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int defaultValue)
            => Data.TryGetValue(key, out var e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out var v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue)
            => Data.TryGetValue(key, out var e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : defaultValue;
        public static string GetString(string key, string defaultValue)
            => Data.TryGetValue(key, out var e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        public static void DeleteKey(string key) { if (Data.Remove(key)) Save(); }
        public static void Save()
        {
            var dir = Path.GetDirectoryName(Path.GetFullPath(File));
            Directory.CreateDirectory(dir);
            System.IO.File.WriteAllText(File, JsonSerializer.Serialize(Data, new JsonSerializerOptions { WriteIndented = true }));
        }
    }
}
