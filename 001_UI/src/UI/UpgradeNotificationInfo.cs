/*
 * Fills an upgrade notice shown inside a modal window. Show looks the vehicle up in StaticDb by id
 * and sets its sprite, the upgrade's icon and its name. It then rebinds the close button so that
 * it only closes the given window.
 */
using MMO.Common.Operations;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UI.Arsenal;

namespace UI
{
    public class UpgradeNotificationInfo : MonoBehaviour
    {
        public Image m_vehicleIcon;

        public Image m_upgradeIcon;

        public Text m_upgradeName;

        public Button m_closeButton;

        public Sprite[] m_upgradeSprites;

        private ModalWindow m_modalWindow;

        public void Show(EUpgradeType upgradeType, int vehicleId, ModalWindow window)
        {
            var vehicle = StaticDb.Instance.vehicle[vehicleId];

            m_vehicleIcon.sprite = LevelObjects.Factory.Instance.GetVehicleSprite(vehicle);
            m_upgradeIcon.sprite = GetUpgradeIcon(upgradeType);
            m_upgradeName.text = UpgradesController.GetUpgradeName(upgradeType);

            m_modalWindow = window;

            m_closeButton.onClick.RemoveAllListeners();
            // The lambda reads the field at click time, so a later Show with another window
            // redirects this button too.
            m_closeButton.onClick.AddListener(() => m_modalWindow.Close());
        }

        /// <summary>
        /// Expects at least four sprites, ordered armor, cannon, tower, engine; any other upgrade
        /// type yields a null sprite.
        /// </summary>
        private Sprite GetUpgradeIcon(EUpgradeType type)
        {
            switch (type)
            {
                case EUpgradeType.eARMOR:
                    return m_upgradeSprites[0];
                case EUpgradeType.eCANNON:
                    return m_upgradeSprites[1];
                case EUpgradeType.eTOWER:
                    return m_upgradeSprites[2];
                case EUpgradeType.eENGINE:
                    return m_upgradeSprites[3];
            }
            return null;
        }
    }
}
