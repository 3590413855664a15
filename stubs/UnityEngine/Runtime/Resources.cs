// Plain stand-in for the Unity engine written for this project: assets from a "Resources" folder beside the running program, or handed in by EngineLoop.AddResource.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly string m_text;
        readonly byte[] m_bytes;

        public TextAsset() : this(string.Empty)
        {
        }

        public TextAsset(string text)
        {
            m_text = text ?? string.Empty;
            m_bytes = System.Text.Encoding.UTF8.GetBytes(m_text);
        }

        internal TextAsset(byte[] bytes)
        {
            m_bytes = bytes;
            m_text = System.Text.Encoding.UTF8.GetString(bytes);
        }

        public string text
        {
            get { return m_text; }
        }

        public byte[] bytes
        {
            get { return m_bytes; }
        }

        public override string ToString()
        {
            return m_text;
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_assets = new Dictionary<string, Object>();
        static readonly string[] s_textExtensions = { ".txt", ".json", ".bytes", ".xml", ".csv", ".html", ".htm", ".yaml" };

        /// <summary>The folder "Resources" beside the running program.</summary>
        public static string Folder
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        // The handed-in assets end with the run: a script that still holds one finds it destroyed.
        internal static void Clear()
        {
            foreach (var asset in s_assets.Values)
                Object.DestroyImmediate(asset);
            s_assets.Clear();
        }

        internal static void Add(string path, Object asset)
        {
            s_assets[path] = asset;
        }

        // A handed-in asset first (a template GameObject gives its component when one is asked for);
        // then a text file of that name (path without extension) as a TextAsset; otherwise null.
        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset;
            if (s_assets.TryGetValue(path, out asset) && asset)
            {
                if (systemTypeInstance.IsInstanceOfType(asset))
                    return asset;
                var go = asset as GameObject;
                if (go != null && typeof(Component).IsAssignableFrom(systemTypeInstance))
                    return go.GetComponent(systemTypeInstance);
                return null;
            }
            if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
                return null;
            foreach (var ext in s_textExtensions)
            {
                var file = Path.Combine(Folder, path + ext);
                if (File.Exists(file))
                    return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation();
        }
    }
}
