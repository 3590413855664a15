/*
 * Keeps the local avatar's weapons in step with its server properties. The constructor hooks both
 * property events. A full property set rebuilds the main, alternate and equipment weapons. A
 * single field change rebuilds the main and alternate weapons, and the equipment weapons only when
 * that field is Equipment. TryAttack fires the chosen equipment weapon if there is one, otherwise
 * the main weapon.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MMO.Common;
using MMO.Client.Unity.Weapon;

namespace MMO.Client.Unity.Items
{
    /// <summary>
    /// The local player's avatar. Its weapons follow its properties: Weapon and AltWeapon hold
    /// weapon ids, Equipment maps an equipment entry id to the count the vehicle carries.
    /// </summary>
    public class MyItem : AvatarItem
    {
        public Action onEquipmentChanged;

        public MyItem(string id, EItemType type, NetGame game)
            : base(id, type, game)
        {
            EquipmentWeapons = new Dictionary<int, BaseWeapon>();
            // A full property set always rebuilds the equipment weapons too.
            SetProperty += item => UpdateWeapons(true);
            PropertyChanged += (item, field, value) => UpdateWeapons(field == ItemFields.Equipment);
        }

        public override bool IsMine
        {
            get { return true; }
        }

        public BaseWeapon CurrWeapon { get; private set; }
        public BaseWeapon AltWeapon { get; private set; }
        /// <summary>
        /// The equipment weapon that fires instead of the main one; null fires the main weapon.
        /// </summary>
        public BaseWeapon EquipmentWeapon { get; set; }
        public Dictionary<int, BaseWeapon> EquipmentWeapons { get; private set; }

        public void GetInitialProperties()
        {
            GetProperties();
        }

        public bool TryAttack(Vector3 vFrom, Vector3 vTo)
        {
            // The chosen equipment weapon takes priority; with neither weapon set the attack
            // fails.
            var weapon = EquipmentWeapon ?? CurrWeapon;
            return weapon != null && weapon.TryAttack(vFrom, vTo);
        }

        public bool TryAltAttack(Vector3 vFrom, Vector3 vTo)
        {
            return AltWeapon != null && AltWeapon.TryAttack(vFrom, vTo);
        }

        private void UpdateWeapons(bool bEquipment)
        {
            // NewWeapon keeps the existing object when the id is unchanged, so unrelated property
            // changes do not replace it.
            CurrWeapon = NewWeapon(ItemFields.Weapon, CurrWeapon);
            AltWeapon = NewWeapon(ItemFields.AltWeapon, AltWeapon);
            if (!bEquipment)
                return;

            // The chosen equipment weapon is cleared along with the dictionary, so after an
            // equipment change the main weapon fires until another is chosen.
            EquipmentWeapon = null;
            EquipmentWeapons.Clear();
            var equipment = GetProperty<Dictionary<int, int>>(ItemFields.Equipment, null);
            if (equipment != null)
            {
                // Each key is an equipment entry id whose row gives the weapon id; the carried
                // count becomes the EquipmentWeapon's third argument.
                foreach (var pair in equipment)
                    EquipmentWeapons[pair.Key] = new EquipmentWeapon(StaticDb.Instance.equipment_entry[pair.Key].weapon_id.Value, this, pair.Value);
            }
            if (onEquipmentChanged != null)
                onEquipmentChanged();
        }

        private BaseWeapon NewWeapon(ItemFields field, BaseWeapon current)
        {
            int id = GetProperty(field, 0);
            // An id of 0 or below, or a missing property, means no weapon in that place.
            if (id <= 0)
                return null;
            return current != null && current.Id == id ? current : new BaseWeapon(id, this);
        }
    }
}
