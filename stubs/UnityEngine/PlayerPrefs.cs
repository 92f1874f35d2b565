// Stand-in for Unity's engine (UnityEngine.PlayerPrefs): saved settings, kept in memory and written by Save() as
// JSON to the file EngineHost.prefsPath names.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        sealed class Data
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Data s_data;

        static Data data
        {
            get
            {
                if (s_data == null) Load();
                return s_data;
            }
        }

        // (re)reads the file; what was set and not saved is lost
        internal static void Load()
        {
            string path = EngineHost.prefsPath;
            s_data = File.Exists(path) ? JsonSerializer.Deserialize<Data>(File.ReadAllText(path)) : new Data();
        }

        public static void Save()
        {
            string path = EngineHost.prefsPath;
            string dir = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(dir);
            File.WriteAllText(path, JsonSerializer.Serialize(data, new JsonSerializerOptions { WriteIndented = true }));
        }

        // a key holds one kind of value, as in Unity: setting it as the other kind replaces it
        public static void SetInt(string key, int value) { data.strings.Remove(key); data.ints[key] = value; }
        public static void SetString(string key, string value) { data.ints.Remove(key); data.strings[key] = value; }

        public static int GetInt(string key, int defaultValue)
        {
            int v;
            return data.ints.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static string GetString(string key, string defaultValue)
        {
            string v;
            return data.strings.TryGetValue(key, out v) ? v : defaultValue;
        }
    }
}
