// Plain stand-in for the Unity engine written for this project: preferences kept in a JSON file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        // Each value is kept with its kind ("i", "f" or "s"), as the engine keeps it: a Get of another kind gives the default.
        sealed class Entry
        {
            public string Kind { get; set; }
            public string Value { get; set; }
        }

        /// <summary>
        /// The lock lets any thread read and write here, while Unity's PlayerPrefs throws when
        /// called off the main thread.
        /// </summary>
        static readonly object s_lock = new object();
        static Dictionary<string, Entry> s_values;

        /// <summary>The file: PlayerPrefs.json in UNITY_STANDIN_DATA, or in a folder "unity-standin" in the temp folder.</summary>
        public static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        static Dictionary<string, Entry> Values
        {
            get
            {
                if (s_values == null)
                {
                    s_values = new Dictionary<string, Entry>();
                    try
                    {
                        // A missing file starts an empty store; an unreadable one is only logged,
                        // and the next Save then overwrites it with what this run holds.
                        if (File.Exists(FilePath))
                            s_values = JsonSerializer.Deserialize<Dictionary<string, Entry>>(File.ReadAllText(FilePath)) ?? s_values;
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning("PlayerPrefs: could not read " + FilePath + ": " + e.Message);
                    }
                    AppDomain.CurrentDomain.ProcessExit += (s, a) => SaveOnExit();
                }
                return s_values;
            }
        }

        static void Set(string key, string kind, string value)
        {
            lock (s_lock)
                Values[key] = new Entry { Kind = kind, Value = value };
        }

        static string Get(string key, string kind)
        {
            lock (s_lock)
            {
                Entry e;
                return Values.TryGetValue(key, out e) && e.Kind == kind ? e.Value : null;
            }
        }

        public static void SetInt(string key, int value)
        {
            Set(key, "i", value.ToString(CultureInfo.InvariantCulture));
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            var v = Get(key, "i");
            return v != null ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, "f", value.ToString("R", CultureInfo.InvariantCulture));
        }

        public static float GetFloat(string key)
        {
            return GetFloat(key, 0.0f);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            var v = Get(key, "f");
            return v != null ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, "s", value ?? string.Empty);
        }

        public static string GetString(string key)
        {
            return GetString(key, string.Empty);
        }

        public static string GetString(string key, string defaultValue)
        {
            return Get(key, "s") ?? defaultValue;
        }

        public static bool HasKey(string key)
        {
            lock (s_lock)
                return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            lock (s_lock)
                Values.Remove(key);
        }

        // The engine also saves when the program ends.
        static void SaveOnExit()
        {
            // Any error while saving at exit is swallowed without a log.
            try
            {
                Save();
            }
            catch (Exception)
            {
            }
        }

        public static void Save()
        {
            lock (s_lock)
            {
                if (s_values == null)
                    return;
                var tmp = FilePath + ".tmp";
                File.WriteAllText(tmp, JsonSerializer.Serialize(s_values, new JsonSerializerOptions { WriteIndented = true }));
                File.Move(tmp, FilePath, true);
            }
        }
    }
}
