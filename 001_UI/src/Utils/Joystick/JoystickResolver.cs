/*
 * Shows either the normal or the alternative joystick, depending on whether the current vehicle
 * has a tower, and points the JoystickPanel on the same object at the shown one. The choice is
 * made again on every hangar slot change. The handler is added in Start and removed in OnDestroy,
 * so the static event never calls a destroyed resolver.
 */
using StaticData;
using UI;
using UnityEngine;

namespace Utils.Joystick
{
    public class JoystickResolver : MonoBehaviour
    {
        public Joystick m_normalJoystick;
        public Joystick m_sauJoystick;
        private JoystickPanel m_panel;

        void Start()
        {
            m_panel = GetComponent<JoystickPanel>();
            HangarController.onSelectSlot += OnChangeVehicle;
            ResolveTower();
        }

        void ResolveTower()
        {
            // The current vehicle id must exist in StaticDb, because the indexer is used without a
            // check.
            vehicle vehicle = StaticDb.Instance.vehicle[HangarController.CurrentVehicleId];
            bool hasTower = vehicle.has_tower.Value > 0;
            m_normalJoystick.gameObject.SetActive(hasTower);
            m_sauJoystick.gameObject.SetActive(!hasTower);
            // The panel must be updated too, otherwise edit mode would keep moving the hidden
            // joystick.
            m_panel.m_joystick = hasTower ? m_normalJoystick : m_sauJoystick;
        }

        private void OnDestroy()
        {
            HangarController.onSelectSlot -= OnChangeVehicle;
        }
        
        void OnChangeVehicle(int slot)
        {
            ResolveTower();
        }
    }
}
