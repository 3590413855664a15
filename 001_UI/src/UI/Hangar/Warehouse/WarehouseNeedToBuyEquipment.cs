/*
 * Builds a modal listing equipment the player lacks and offers two ways out: open the warehouse,
 * or continue anyway. Each SetView overload adds one row per dictionary entry and stores the
 * window and continuation callback. The two button handlers later use those stored values, so
 * SetView must run before either handler.
 */
using Core;
using MMO.Client.Unity.Allevik;
using System;
using System.Collections.Generic;
using UI.Extensions;
using UnityEngine;

namespace UI.Hangar.Warehouse
{
    public class WarehouseNeedToBuyEquipment : MonoBehaviour
    {
        public Transform m_missedEquipmentContainer;
        public MissedEquipmentView m_missedEquipmentPrefab;

        private ModalWindow m_modalWindow;
        private Action m_continueCallback;

        public void SetView(Dictionary<int, int> data, Action continueCallback, ModalWindow window)
        {
            // Get missed equipment gave from vehicles
            foreach (var equipment in data)
            {
                var realCount = Allevik.RcClient.Instance.Rc.EquipmentCount(equipment.Key);
                // Items the player already holds enough of get no row. With a need of 3, owning 3
                // adds nothing, while owning 1 adds a row showing 1 of 3.
                if (realCount >= equipment.Value)
                {
                    continue;
                }

                m_missedEquipmentContainer.AddToContainer(m_missedEquipmentPrefab, (view) =>
                {
                    view.SetData(equipment.Key, realCount, equipment.Value);
                });
            }

            m_modalWindow = window;
            m_continueCallback = continueCallback;
        }

        public void SetView(Dictionary<int, global::MMO.Client.Unity.Allevik.VehicleSlotEqipment> data, Action continueCallback, ModalWindow window)
        {
            // This overload adds a row for every entry without checking ownership, using the
            // slot's Count as the current amount and maxLoad as the needed amount.
            foreach (var needEquipmentCount in data)
            {
                m_missedEquipmentContainer.AddToContainer(m_missedEquipmentPrefab, (view) =>
                {
                    view.SetData(needEquipmentCount.Key, needEquipmentCount.Value.Count, needEquipmentCount.Value.maxLoad);
                });
            }

            m_modalWindow = window;
            m_continueCallback = continueCallback;
        }

        public void OnOpenWarehouse()
        {
            // Sets the global "WarehouseEquipmentFilter" flag before opening the warehouse panel,
            // so that panel can read it.
            GlobalDataStorageManager.Instance.SetData("WarehouseEquipmentFilter", true);
            HangarController.Instance.OpenPanel("warehouse");
            m_modalWindow.Close();
        }

        public void OnPlay()
        {
            m_modalWindow.Close();
            // The window is closed before the continuation runs; the callback stored by SetView
            // must not be null.
            m_continueCallback();
        }
    }
}
