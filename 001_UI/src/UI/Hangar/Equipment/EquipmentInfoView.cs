/*
 * Fills the modal dialog that describes one equipment item for the current vehicle and wires up
 * its actions. Show uses EquipmentInfo.Avaliable to choose between showing the description, stats
 * and price, or the unmet upgrade condition with a button to the upgrade screen. It also picks
 * buy-and-load or sell-unload depending on whether the item sits in the selected slot. Load and
 * Unload change the selected slot through the controller's slot view, and every action closes the
 * window passed to Show.
 */
using LevelObjects;
using Allevik;
using MMO.Common.NetData;
using MMO.Common.Operations;
using StaticData;
using System;
using System.Collections.Generic;
using UI.Extensions;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace UI.Hangar.Equipment
{
    public class EquipmentInfoView : MonoBehaviour
    {
        public Image m_vehicleClass;
        public Text m_vehicleName;
        public Image m_equipmentBackgroundColor;
        public Image m_equipmentIcon;

        public Text m_equipmentName;
        public Text m_equipmentDescription;
        public Text m_conditionText;
        public Text m_detailedConditionText;

        public Button m_upgradeVehicleButton;
        public Button m_loadButton;
        public Button m_unloadButton;
        public Button m_buyandloadButton;
        public Button m_sellunloadButton;
        public Transform m_infoContainer;

        public Text m_limitCount;
        public Text m_damageValue;
        public Text m_attackSpeedValue;
        public Text priceSoft;
        public Text priceHard;
        public Transform priceContainer;

        private EquipmentController m_controller;
        private EquipmentInfo m_equipment;
        private ModalWindow m_window;

        /// <summary>
        /// Show must run before Load, Unload or ShowUpdage, because those rely on the controller,
        /// equipment and window stored here.
        /// </summary>
        public void Show(EquipmentController controller, EquipmentInfo equipment, ModalWindow window)
        {
            m_controller = controller;
            m_equipment = equipment;
            m_window = window;
            
            item item;

            // If the client has no item or no slot list for the current vehicle, Show returns
            // right after storing the references, and every field keeps what the prefab set.
            if (!RcClient.Instance.Rc.TryToGetVehicleItem(HangarController.CurrentVehicleId, out item))
                return;

            if (!RcClient.Instance.Rc.VehicleEquipmentSlots.ContainsKey(item.id.Value))
                return;

            int slot = m_controller.m_slots.SelectedSlot;
            List<int> slots = RcClient.Instance.Rc.VehicleEquipmentSlots[item.id.Value];
            // Only the selected slot is compared; the result decides which of the two purchase
            // buttons appears below.
            bool isInSlot = slots[slot] == equipment.EquipmentEntry.id.Value;

            bool avaliable = equipment.Avaliable;
            // vehice
            var vehicle_entry = StaticDb.Instance.vehicle[equipment.m_vehicleId];
            m_vehicleClass.sprite = Factory.Instance.GetVehicleClassSprite(vehicle_entry);
            m_vehicleName.text = TextUtils.VehicleName(equipment.m_vehicleId, vehicle_entry.name.Value);
            
            // equipment
            m_equipmentBackgroundColor.color = Factory.Instance.GetEquipmentBackgroundColor(equipment.m_type);
            m_equipmentIcon.sprite = Factory.Instance.GetEquipmentSprite(equipment.EquipmentEntry);
            m_equipmentName.text = TextUtils.EquipmentName(equipment.EquipmentEntry);
            
            if (avaliable)
            {
                m_equipmentDescription.text = TextUtils.EquipmentDescription(equipment.EquipmentEntry);
                
                // limitCount
                m_limitCount.text = equipment.m_baseCount.ToString();
                // damage
                int weaponId = equipment.EquipmentEntry.weapon_id.Value;
                weapon weapon;
                if (StaticDb.Instance.weapon.TryGetValue(weaponId, out weapon))
                {
                    bullet bullet;
                    if (StaticDb.Instance.bullet.TryGetValue(weapon.bullet_id.Value, out bullet))
                    {
                        // Attack speed is the upgraded vehicle's attackspeed times the weapon
                        // cooldown, rounded, so 1.5 and 2 give 3. Damage shows the bullet's power.
                        // Without a matching weapon or bullet, both texts keep their previous
                        // values.
                        var static_vehicle = Arsenal.UpgradesController.ApplyUpgradeParams(HangarController.CurrentVehicleId);
                        m_damageValue.text = bullet.power.Value.ToString();
                        m_attackSpeedValue.text = Mathf.RoundToInt(static_vehicle.attackspeed.Value * weapon.cooldown.Value).ToString();
                    }
                }
            }
            else
            {
                // The localization key is built from the enum member's name, for example
                // EQUIPMENT.CONDITION.eENGINE. The format then receives that text and the required
                // level.
                m_detailedConditionText.text = string.Format(LocalizedText.GetText("EQUIPMENT.DETAILED_CONDITION"), 
                    LocalizedText.GetText("EQUIPMENT.CONDITION." + Enum.GetName(typeof(EUpgradeType), equipment.ConditionUpgradeType)), 
                    equipment.ConditionUpgradeValue);
            }
            
            m_equipmentDescription.gameObject.SetActive(avaliable);
            priceContainer.gameObject.SetActive(avaliable);
            m_conditionText.gameObject.SetActive(!avaliable);
            m_detailedConditionText.gameObject.SetActive(!avaliable);
            m_upgradeVehicleButton.gameObject.SetActive(!avaliable);
            
            // Both price rows are hidden first. A positive price then shows the soft row and a
            // negative price shows the hard row, both as absolute values, so -50 reads as 50 hard;
            // a zero price shows neither.
            priceHard.transform.parent.gameObject.SetActive(false);
            priceSoft.transform.parent.gameObject.SetActive(false);

            if (m_equipment.EquipmentEntry.price.Value > 0)
            {
                priceSoft.transform.parent.gameObject.SetActive(true);
                priceSoft.text = Math.Abs(m_equipment.EquipmentEntry.price.Value).ToString();
            } 

            if (m_equipment.EquipmentEntry.price.Value < 0)
            {
                priceHard.transform.parent.gameObject.SetActive(true);
                priceHard.text = Math.Abs(m_equipment.EquipmentEntry.price.Value).ToString();
            }
            

            // The plain load and unload buttons are always hidden here; only the combined buy and
            // sell buttons are used, and neither shows while the equipment is locked.
            m_loadButton.gameObject.SetActive(false);
            m_unloadButton.gameObject.SetActive(false);
            m_buyandloadButton.gameObject.SetActive(avaliable && !isInSlot);
            m_sellunloadButton.gameObject.SetActive(avaliable && isInSlot);

            m_infoContainer.gameObject.SetActive(avaliable);
        }

        public void Load()
        {
            m_controller.m_slots.ChangeSlot(m_equipment.EquipmentEntry.id.Value, true);
            m_window.Close();
        }

        public void Unload()
        {
            m_controller.m_slots.ChangeSlot(m_equipment.EquipmentEntry.id.Value, false);
            m_window.Close();
        }

        public void ShowUpdage()
        {
            // Stores the condition's upgrade type under the "CurrentUpgradeType" key before the
            // hangar navigation is asked to open upgrades; the dialog closes afterwards.
            GlobalDataStorageManager.Instance.SetData<EUpgradeType>("CurrentUpgradeType", m_equipment.ConditionUpgradeType);

            var canvasHangarController = UI.UIManager.Instance().Canvas.GetComponent<HangarController>();
            canvasHangarController.m_navigationController.OnUpgradeButton();
            m_window.Close();
        }
    }
}
