// Plain stand-in, written for this project, for the TrueApi plugin (storage of values in obscured prefs, server
// config). Values are kept as JSON strings in UnityEngine.PlayerPrefs under "TrueApi." + name, not obscured;
// the server config is not fetched, so config reads give the caller's default.
using System;
using System.Text.Json;
using UnityEngine;

namespace TrueApi
{
    public class Core
    {
        static Core s_instance;

        static readonly JsonSerializerOptions s_json = new JsonSerializerOptions
        {
            IncludeFields = true,
            NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals
        };

        public static Core Instance
        {
            get { return s_instance ?? (s_instance = new Core()); }
        }

        /// <summary>The stored value, or default(T) when there is none or it cannot be read as T.</summary>
        public T Load<T>(string name)
        {
            if (!TryCatchObscuredPrefs.HasKey(name))
            {
                return default(T);
            }
            try
            {
                return JsonSerializer.Deserialize<T>(PlayerPrefs.GetString(TryCatchObscuredPrefs.Key(name)), s_json);
            }
            catch (Exception e) when (e is JsonException || e is NotSupportedException)
            {
                Debug.LogWarning("[TrueApi stand-in] cannot read " + name + ": " + e.Message);
                return default(T);
            }
        }

        public void Save<T>(string name, T value)
        {
            PlayerPrefs.SetString(TryCatchObscuredPrefs.Key(name), JsonSerializer.Serialize(value, s_json));
        }

        public string GetCfgStr(string name, string defaultValue)
        {
            return defaultValue;
        }

        public int GetCfgInt(string name, int defaultValue)
        {
            return defaultValue;
        }
    }

    public static class TryCatchObscuredPrefs
    {
        internal static string Key(string name)
        {
            return "TrueApi." + name;
        }

        public static bool HasKey(string name)
        {
            return PlayerPrefs.HasKey(Key(name));
        }
    }
}
