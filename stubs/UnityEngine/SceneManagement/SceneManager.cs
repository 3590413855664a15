// Plain stand-in for the Unity engine written for this project: scenes by name, loaded at the start of the next frame.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        readonly string m_name;
        readonly int m_buildIndex;
        readonly int m_handle;

        internal Scene(string name, int buildIndex, int handle)
        {
            m_name = name;
            m_buildIndex = buildIndex;
            m_handle = handle;
        }

        public string name
        {
            get { return m_name; }
        }

        public int buildIndex
        {
            get { return m_buildIndex; }
        }

        public override bool Equals(object other)
        {
            return other is Scene && ((Scene)other).m_handle == m_handle;
        }

        public override int GetHashCode()
        {
            return m_handle;
        }

        public static bool operator ==(Scene a, Scene b)
        {
            return a.m_handle == b.m_handle;
        }

        public static bool operator !=(Scene a, Scene b)
        {
            return a.m_handle != b.m_handle;
        }
    }

    public static class SceneManager
    {
        static Scene s_active = new Scene(string.Empty, -1, 0);
        static string s_pending;
        static int s_nextHandle = 1;

        /// <summary>Raised when a load is done: the old scene's objects are gone and the new scene is active.</summary>
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return s_active;
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            // Additive loads throw here; Unity loads the scene alongside the open ones.
            if (mode != LoadSceneMode.Single)
                throw new NotSupportedException("Only single scene loads are stood in for.");
            s_pending = sceneName;
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            var names = EngineLoop.BuildScenes;
            if (sceneBuildIndex < 0 || sceneBuildIndex >= names.Count)
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded: it is not in EngineLoop.BuildScenes.");
                return;
            }
            LoadScene(names[sceneBuildIndex]);
        }

        internal static void Clear()
        {
            s_pending = null;
            s_active = new Scene(string.Empty, -1, 0);
        }

        // Called by EngineLoop.Tick at the start of a frame.
        internal static void PerformPendingLoad()
        {
            if (s_pending == null)
                return;
            var name = s_pending;
            s_pending = null;
            Registry.DestroySceneObjects();
            var names = EngineLoop.BuildScenes;
            // A name not yet listed is added and loaded; Unity logs an error and loads nothing for
            // a scene that is not in the build.
            if (!names.Contains(name))
                names.Add(name);
            s_active = new Scene(name, names.IndexOf(name), s_nextHandle++);
            var handler = sceneLoaded;
            if (handler != null)
            {
                foreach (UnityAction<Scene, LoadSceneMode> h in handler.GetInvocationList())
                {
                    try
                    {
                        h(s_active, LoadSceneMode.Single);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
            EngineLoop.LevelWasLoaded(s_active.buildIndex);
        }
    }
}
