/*
 * Lets the player choose between two control methods, stored as m_controlId in game settings,
 * where 0 is treated as joystick. On enable, the images in the two toggle containers get their
 * alpha set at once. After a selection, the setting is saved, the images fade, and Game's
 * OnChangeControlsMode callback receives the new id if one is set.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Core;

namespace UI
{
    public class ControlSelector : MonoBehaviour
    {
        public ToggleContainer m_firstMethod;
        public ToggleContainer m_secondMethod;

        public float m_animationTime = 0.33f;

        public void OnSelect(int iId)
        {
            // The lambda returns the edited data, so SaveSetting gets the updated settings. The id
            // is cast to a byte, so an id above 255 would wrap.
            GameSettings.SaveSetting((data) => { data.m_controlId = (byte)iId; return data;});
            UpdateControls();
        }

        private void OnEnable()
        {
            int iId = GameSettings.SettingsDataStorage.m_controlId;
            // Any id other than 0 counts as the second method, so the first container is visible
            // only for id 0.
            bool joystick = iId == 0;

            m_firstMethod.Toggle<Image>(joystick, (img) =>
                {
                    Color prev = img.color;
                    prev.a = joystick ? 1f : 0f;
                    img.color = prev;
                });

            m_secondMethod.Toggle<Image>(!joystick, (img) =>
                {
                    Color prev = img.color;
                    prev.a = joystick ? 0f : 1f;
                    img.color = prev;
                });
        }

        private void UpdateControls()
        {
            int iId = GameSettings.SettingsDataStorage.m_controlId;
            bool joystick = iId == 0;

            m_firstMethod.Toggle<Image>(joystick, (img) =>
                {
                    // These are tweened fades over 0.33 seconds, unlike the instant alpha change
                    // in OnEnable.
                    img.DOFade(joystick ? 1f : 0f, 0.33f).SetEase(Ease.InCubic);

                });

            m_secondMethod.Toggle<Image>(!joystick, (img) =>
                {
                    img.DOFade(joystick ? 0f : 1f, 0.33f).SetEase(Ease.InCubic);

                });

            if (Game.Instance.OnChangeControlsMode != null)
                Game.Instance.OnChangeControlsMode(iId);
        }
    }

}
