/*
 * Shows this panel only while the game's control mode equals m_iId, and keeps following
 * OnChangeControlsMode events until the panel is destroyed.
 */
using UnityEngine;

namespace UI
{
    public class ControlsPanel : MonoBehaviour { 
        public int m_iId = 0;

        private void Start ()
        {
            var curControlId = Core.GameSettings.SettingsDataStorage.m_controlId;

            gameObject.SetActive( m_iId == curControlId );
            Core.Game.Instance.OnChangeControlsMode += OnChangeControlsMode;

            // At start, the right-gamepad panel is also shown when the mode is neither
            // right-gamepad nor right-joystick. Later mode changes apply only the exact-match
            // rule.
            if (curControlId != (int) Core.GameSettings.PlayerControlMode.RIGHT_CONTROLS_GAMEPAD &&
                curControlId != (int) Core.GameSettings.PlayerControlMode.RIGHT_CONTROLS_JOYSTICK &&
                m_iId == (int) Core.GameSettings.PlayerControlMode.RIGHT_CONTROLS_GAMEPAD)
            {
                gameObject.SetActive(true);
            }
        }

        void OnDestroy()
        {
            Core.Game.Instance.OnChangeControlsMode -= OnChangeControlsMode;
        }

        private void OnChangeControlsMode( int iId )
        {
            gameObject.SetActive( m_iId == iId );
        }
    }
}
