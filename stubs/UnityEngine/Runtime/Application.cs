// Plain stand-in for the Unity engine written for this project: the running program, as a plain .NET process.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16
    }

    public enum SystemLanguage
    {
        Belarusian = 3,
        English = 10,
        Polish = 27,
        Russian = 30,
        Slovenian = 33,
        Ukrainian = 37,
        Unknown = 42
    }

    public enum ApplicationInstallMode
    {
        Unknown = 0,
        Store = 1,
        DeveloperBuild = 2,
        Adhoc = 3,
        Enterprise = 4,
        Editor = 5
    }

    public static class Application
    {
        public static bool isPlaying
        {
            get { return true; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static RuntimePlatform platform
        {
            // Always LinuxPlayer, whatever system the process runs on.
            get { return RuntimePlatform.LinuxPlayer; }
        }

        public static ApplicationInstallMode installMode
        {
            get { return ApplicationInstallMode.Unknown; }
        }

        public static string version
        {
            get { return "1.0"; }
        }

        public static string bundleIdentifier
        {
            get { return "com.example.game"; }
        }

        public static int targetFrameRate { get; set; } = -1;

        /// <summary>UNITY_STANDIN_DATA, or a folder "unity-standin" in the temp folder.</summary>
        public static string persistentDataPath
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("UNITY_STANDIN_DATA");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Path.GetTempPath(), "unity-standin");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static SystemLanguage systemLanguage
        {
            get
            {
                // Any language not listed gives English, unlike the engine, which reports it by
                // its own value or as Unknown.
                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "ru": return SystemLanguage.Russian;
                    case "uk": return SystemLanguage.Ukrainian;
                    case "be": return SystemLanguage.Belarusian;
                    case "sl": return SystemLanguage.Slovenian;
                    case "pl": return SystemLanguage.Polish;
                    default: return SystemLanguage.English;
                }
            }
        }

        public static string loadedLevelName
        {
            get { return SceneManagement.SceneManager.GetActiveScene().name; }
        }

        public static void OpenURL(string url)
        {
            // Only logged; no browser or other program is opened, as the engine would do.
            Debug.Log("Application.OpenURL: " + url);
        }

        // Saves PlayerPrefs and tells the loop to stop (EngineLoop.QuitRequested).
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            PlayerPrefs.Save();
            EngineLoop.QuitRequested = true;
        }
    }
}
