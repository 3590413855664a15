/*
 * Options dialog that keeps four dropdowns (server region, render quality, sound, additional
 * environment) in step with the persisted game settings. Each OnSelect handler writes its dropdown
 * index as a byte into the settings record through the transform callback given to
 * GameSettings.SaveSetting, then asks GameSettings to apply that setting. The region handler also
 * sets the client's server address and fires its change notification. OnEnable loads the saved
 * values into the dropdowns and replays every handler, so the stored settings are applied again
 * whenever the dialog opens; ApplySettings replays them from the current dropdown values.
 */
using UnityEngine;
using UnityEngine.UI;
using Core;
using Allevik;

namespace UI
{
    public class OptionsDlg : MonoBehaviour
    {
        public Dropdown     m_renderQualityList 				= null;
        public Dropdown     m_regionList 						= null;
        public Dropdown     m_soundList 						= null;
		public Dropdown		m_enviromentList					= null;
		public Transform    m_optionsDlg 						= null;
        public Toggle       m_showFps 							= null;
        public Button       m_backButton 						= null;

        private MMO.Client.Unity.ILocalStorage m_storage = null;

        /// <summary>
        /// Resolved on first read from LocaleStorage.Instance and cached in m_storage after that.
        /// </summary>
        private MMO.Client.Unity.ILocalStorage Storage
        {
            get 
            { 
                return m_storage ?? (m_storage = LocaleStorage.Instance); 
            }
        }
		
		/// <summary>
		/// OnEnable locks the region list again, so this unlock lasts only until the dialog is next
		/// enabled.
		/// </summary>
		public void OnEnableDevMove()
		{
			m_regionList.interactable = true;
		}

        public void OnSelectRegion(int iItem)
        {
            // Indexes 0 to 3 select fixed host:port addresses; any other index leaves the current
            // address untouched but is still saved as the region.
            switch (iItem)
            {
			case 0:
				RcClient.Instance.Settings.ServerAddress            = "play.example:5040";
				break;
			case 1:
				RcClient.Instance.Settings.ServerAddress            = "10.10.11.101:5040";
				break;
			case 2:
				RcClient.Instance.Settings.ServerAddress            = "region2.example:5040";
				break;
			case 3:
				RcClient.Instance.Settings.ServerAddress            = "10.10.11.80:5040";
				break;
            }

            // The host is read back after the switch, so an unmapped index such as 7 saves the
            // previous address together with region 7.
            GameSettings.SaveSetting((data) =>
            {
                data.m_host                     = RcClient.Instance.Settings.ServerAddress;
                data.m_region                   = (byte)iItem;
                return data;
            });
            

            // Fired after the save, so the stored host and the live address already agree when it
            // runs.
            RcClient.Instance.Settings.FireOnServerAddressChagned();
        }

        public void OnSelectRenderQuality(int iItem)
        {
            GameSettings.SaveSetting((data) =>
            {
                // The index is narrowed to a byte, so values above 255 would wrap.
                data.m_renderQuality = (byte)iItem;
                return data;
            });
            GameSettings.ApplyRenderQuality();
        }

        public void OnSelectSound(int iItem)
        {
            GameSettings.SaveSetting((data) =>
            {
                data.m_sound = (byte)iItem;
                return data;
            });

            GameSettings.ApplySound();
        }

		public void OnSelectAdditionalEnviroment(int iItem)
		{
			GameSettings.SaveSetting((data) =>
			 {
				data.m_additionalEnvironment = (byte)iItem;
				return data;
			 });
			GameSettings.ApplyAdditionalEnviroment();
		}

		private void OnEnable()
		{
			m_optionsDlg.gameObject.SetActive(true);

			var sdata = GameSettings.SettingsDataStorage;

			// The region stays locked until OnEnableDevMove is called.
			m_regionList.interactable = false;

			var region = (int)sdata.m_region;
			m_regionList.value = region;
			// Replaying the handler re-saves the same value and re-applies it, so live settings
			// match storage even if the user changes nothing.
			OnSelectRegion(region);

			var rendeQuality = (int)sdata.m_renderQuality;
			m_renderQualityList.value = rendeQuality;
			OnSelectRenderQuality(rendeQuality);

			var sound = (int)sdata.m_sound;
			m_soundList.value = sound;
			OnSelectSound(sound);

			var enviroment = (int)sdata.m_additionalEnvironment;
			m_enviromentList.value = enviroment;
			OnSelectAdditionalEnviroment(enviroment);
		}

		public void ApplySettings()
		{
			OnSelectRegion(m_regionList.value);
			OnSelectRenderQuality(m_renderQualityList.value);
			OnSelectAdditionalEnviroment(m_enviromentList.value);
			OnSelectSound(m_soundList.value);
		}

    }
}
