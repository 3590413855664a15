/*
 * Holds the player's options as one SettingsData struct stored under a single key, and applies
 * them to the engine. Every read loads a fresh copy from LocaleStorage. SaveSetting loads the
 * struct, lets the caller change the copy and writes the whole struct back. Option values are list
 * indices, with 0 as the first choice. The instance side adds a server-address change event to
 * NetSettings.
 */
using System;
using MMO.Client.Unity;
using UnityEngine;

namespace Core
{
    /// <summary>
    /// The player's settings, kept in the local storage, and the address of a server to connect to.
    /// </summary>
    public class GameSettings : NetSettings
    {
        public enum PlayerControlMode
        {
            RIGHT_CONTROLS_JOYSTICK,
            RIGHT_CONTROLS_GAMEPAD
        }

        /// <summary>
        /// Serializable so LocaleStorage can keep it whole; with nothing stored yet every field is
        /// zero, which means sound on and the additional environment shown.
        /// </summary>
        [Serializable]
        public struct SettingsData
        {
            public string m_host;
            public byte m_autoLogin;
            public byte m_region;
            public byte m_language;
            public byte m_sound;
            public byte m_renderQuality;
            public byte m_controlId;
            public byte m_additionalEnvironment;
        }

        private const string SETTINGS_STORAGE = "SETTINGS_DATA_STORAGE";

        public static Action<bool> onAdditionalEnviromentChanged;

        public Action onServerAddressChanged;

        public static SettingsData SettingsDataStorage
        {
            // Each read loads the struct again, so code that reads several fields can keep one
            // copy.
            get { return LocaleStorage.Instance.LoadStruct(SETTINGS_STORAGE, new SettingsData()); }
        }

        public static void SaveSetting(Func<SettingsData, SettingsData> change)
        {
            // Example: SaveSetting(s => { s.m_sound = 1; return s; }) stores a muted setting,
            // which the next ApplySound applies. The struct is passed as a copy, so the lambda
            // must return the changed value.
            LocaleStorage.Instance.SaveStruct(SETTINGS_STORAGE, change(SettingsDataStorage));
        }

        /// <summary>
        /// Sound list: 0 is on, anything else is off.
        /// </summary>
        public static void ApplySound()
        {
            AudioListener.volume = SettingsDataStorage.m_sound == 0 ? 1.0f : 0.0f;
        }

        public static void ApplyRenderQuality()
        {
            // m_renderQuality is used directly as the engine's quality level index.
            QualitySettings.SetQualityLevel(SettingsDataStorage.m_renderQuality);
        }

        /// <summary>
        /// Environment list: 0 shows the additional environment, anything else hides it.
        /// </summary>
        public static bool AdditionalEnviromentIsOn
        {
            get { return SettingsDataStorage.m_additionalEnvironment == 0; }
        }

        public static void ApplyAdditionalEnviroment()
        {
            // Static subscribers receive the current on/off state read from storage.
            if (onAdditionalEnviromentChanged != null)
                onAdditionalEnviromentChanged(AdditionalEnviromentIsOn);
        }

        public void FireOnServerAddressChagned()
        {
            if (onServerAddressChanged != null)
                onServerAddressChanged();
        }
    }
}
