/*
 * Fills the tank summary panel from a static vehicle record and the player's item for that
 * vehicle: the upper-cased name, a localized level label, the class icon and four
 * CharacteristicView rows.
 */
using System;
using MMO.Client.Unity.Operations;
using MMO.Common;
using MMO.Common.Operations;
using UnityEngine;
using MMO.Client.Unity.Allevik;
using StaticData;
using UI.Arsenal;
using UnityEngine.UI;
using Utils;

namespace UI.Arsenal
{
    public class TankInfoView : MonoBehaviour
    {
        public Text m_tankName = null;
        public Text m_tankLevel = null;

        public Image m_tankClass = null;
        
        public CharacteristicView m_armor = null;
        public CharacteristicView m_damage = null;
        public CharacteristicView m_attackSpeed = null;
        public CharacteristicView m_velocity = null;
        
        /// <summary>
        /// Each row gets the item's upgrade level for one part, clamped against the vehicle's
        /// upgrade table, paired with the matching base stat. Armor goes with hardness, cannon with
        /// damage, tower with attack speed and engine with speed.
        /// </summary>
        public void UpdateView(vehicle vehicle, item item)
        {
            m_tankName.text = Utils.TextUtils.VehicleName(vehicle.id.Value, vehicle.name.Value).ToUpper();
            m_tankLevel.text = LocalizedText.GetText("LABLE.LEVEL") + " "+ vehicle.level.Value;
            m_tankClass.sprite = LevelObjects.Factory.Instance.GetVehicleClassSprite(vehicle);
            
            m_armor.UpdateView(Allevik.RcClient.Instance.Rc.UpgradeManager.ClampUpgradeValue(vehicle.upgrade_table.Value, item.upgrade_armor.Value), EUpgradeType.eARMOR, vehicle.hardness.Value);
            m_damage.UpdateView(Allevik.RcClient.Instance.Rc.UpgradeManager.ClampUpgradeValue(vehicle.upgrade_table.Value, item.upgrade_gun.Value), EUpgradeType.eCANNON, vehicle.damage.Value);
            m_attackSpeed.UpdateView(Allevik.RcClient.Instance.Rc.UpgradeManager.ClampUpgradeValue(vehicle.upgrade_table.Value, item.upgrade_tower.Value), EUpgradeType.eTOWER, vehicle.attackspeed.Value);
            m_velocity.UpdateView(Allevik.RcClient.Instance.Rc.UpgradeManager.ClampUpgradeValue(vehicle.upgrade_table.Value, item.upgrade_engine.Value), EUpgradeType.eENGINE, vehicle.speed.Value);
        }

    }
}
