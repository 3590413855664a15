/*
 * Turns static equipment data into per-vehicle lists for the equipment screens. EquipmentInfoRoot
 * reads the vehicle's equipment set, pairs each id with its base count, skips disabled entries and
 * groups the rest by type; it also records the type of every slot. Each EquipmentInfo maps the
 * entry's type text to an EquipmentType and parses an optional upgrade condition into an upgrade
 * type and a minimum level. Availability is recomputed on every read by checking the client's
 * current vehicle upgrades against that condition.
 */
using Allevik;
using MMO.Common.NetData;
using MMO.Common.Operations;
using StaticData;
using System;
using System.Collections.Generic;

namespace UI.Hangar.Equipment
{
    public class EquipmentInfo
    {
        /// <summary>
        /// Derived from the entry's type text: "bonus" and "special" map to their own types, and
        /// any other text maps to AMMO.
        /// </summary>
        public readonly EquipmentType m_type;
        public readonly int m_vehicleId;
        public readonly int m_baseCount;
        private readonly EUpgradeType m_conditionUpgradeType;
        private readonly int m_conditionUpgradeValue;
        private readonly bool m_hasRule;
        private readonly Func<bool> m_ruleTest;
        private readonly equipment_entry m_equipmentEntry;


        public EquipmentInfo(int vehicleId, equipment_entry equipment_entry, int baseCount)
        {
            m_type = EquipmentType.AMMO;
            if (equipment_entry.type.Value == "bonus")
                m_type = EquipmentType.BONUS;
            if (equipment_entry.type.Value == "special")
                m_type = EquipmentType.SPECIAL;

            m_vehicleId = vehicleId;

            // A null or empty condition makes the equipment always available, and the condition
            // fields stay at their enum and int defaults.
            m_hasRule = !string.IsNullOrEmpty(equipment_entry.condition.Value);
            if (m_hasRule)
            {
                // The condition has the form name=value. For "velocity=3" the split gives
                // "velocity" and "3", so the type becomes eENGINE and the minimum level becomes 3.
                var parts = equipment_entry.condition.Value.Split(new string[] { "=" }, StringSplitOptions.None);

                // Any name other than damage, velocity or damage_speed falls back to eARMOR.
                EUpgradeType type = EUpgradeType.eARMOR;

                if (parts[0] == "damage")
                    type = EUpgradeType.eCANNON;
                if (parts[0] == "velocity")
                    type = EUpgradeType.eENGINE;
                if (parts[0] == "damage_speed")
                    type = EUpgradeType.eTOWER;

                m_conditionUpgradeType = type;

                m_conditionUpgradeValue = int.Parse(parts[1]);

                // The rule is evaluated on every read of Avaliable rather than once, so it
                // reflects upgrades made after construction. It returns false when the client has
                // no item for the vehicle or the vehicle is missing from StaticDb.
                m_ruleTest = () =>
                {
                    item item;
                    if (!RcClient.Instance.Rc.TryToGetVehicleItem(vehicleId, out item))
                        return false;

                    vehicle vehicle;
                    if (!StaticDb.Instance.vehicle.TryGetValue(vehicleId, out vehicle))
                        return false;

                    switch (m_conditionUpgradeType)
                    {
                        case EUpgradeType.eARMOR:
                            {
                                // The item's upgrade level is first clamped through the vehicle's
                                // upgrade table; the equipment unlocks once that clamped level
                                // reaches the required value.
                                int real_up = RcClient.Instance.Rc.UpgradeManager.ClampUpgradeValue(vehicle.upgrade_table.Value, item.upgrade_armor.Value);
                                return real_up >= m_conditionUpgradeValue;
                            }
                        case EUpgradeType.eCANNON:
                            {
                                int real_up = RcClient.Instance.Rc.UpgradeManager.ClampUpgradeValue(vehicle.upgrade_table.Value, item.upgrade_gun.Value);
                                return real_up >= m_conditionUpgradeValue;
                            }
                        case EUpgradeType.eTOWER:
                            {
                                int real_up = RcClient.Instance.Rc.UpgradeManager.ClampUpgradeValue(vehicle.upgrade_table.Value, item.upgrade_tower.Value);
                                return real_up >= m_conditionUpgradeValue;
                            }
                        case EUpgradeType.eENGINE:
                            {
                                int real_up = RcClient.Instance.Rc.UpgradeManager.ClampUpgradeValue(vehicle.upgrade_table.Value, item.upgrade_engine.Value);
                                return real_up >= m_conditionUpgradeValue;
                            }
                    }

                    return true;
                };
            }

            m_equipmentEntry = equipment_entry;

            m_baseCount = baseCount;
        }

        public bool Avaliable
        {
            get
            {
                if (!m_hasRule)
                    return true;
                
                return m_ruleTest();
            }
        }

        public EUpgradeType ConditionUpgradeType
        {
            get { return m_conditionUpgradeType; }
        }

        public int ConditionUpgradeValue
        {
            get { return m_conditionUpgradeValue; }
        }

        public equipment_entry EquipmentEntry
        {
            get { return m_equipmentEntry; }
        }
    }


    public class EquipmentInfoRoot
    {
        /// <summary>
        /// FindEquipment builds its id lookup from this list on its first call, so later edits to
        /// the list don't reach that lookup.
        /// </summary>
        public List<EquipmentInfo> m_equipments;

        private Dictionary<int, EquipmentInfo> m_equipmentsId;

        private readonly List<EquipmentType> m_slotsTypes;

        public EquipmentInfoRoot(int vehicleId)
        {
            m_equipments = new List<EquipmentInfo>();
            var vehicle_entry = StaticDb.Instance.vehicle[vehicleId];
            var equipment_set = StaticDb.Instance.equipment_set[vehicle_entry.equipment_set_id.Value];
            // entries and entries_count are parallel semicolon-separated lists: the count at
            // position i is the base count for the id at position i.
            var entries = equipment_set.entries.Value.Split(new string[] { ";" }, StringSplitOptions.None);
            var entriesCount = equipment_set.entries_count.Value.Split(new string[] { ";" }, StringSplitOptions.None);
            for (int index = 0; index < entries.Length; index++)
            {
                var id = int.Parse(entries[index]);
                var equipment_entry = StaticDb.Instance.equipment_entry[id];
                // Entries whose enabled flag is zero or below are left out of the list.
                if (equipment_entry.enabled.Value <= 0) continue;
                var equipment = new EquipmentInfo(vehicleId, equipment_entry, int.Parse(entriesCount[index]));
                m_equipments.Add(equipment);
            }
            // Groups the list in EquipmentType order. List.Sort is not stable, so items of the
            // same type may not keep the set's order.
            m_equipments.Sort((a, b) => a.m_type.CompareTo(b.m_type));

            // Slot types are stored by position, so GetSlotType's index follows the order in
            // slot_types. They use the same bonus, special or AMMO mapping as the equipment
            // entries.
            var slotsTypes = equipment_set.slot_types.Value.Split(new string[] { ";" }, StringSplitOptions.None);
            m_slotsTypes = new List<EquipmentType>();
            foreach (var type in slotsTypes)
            {
                EquipmentType equipmentType = EquipmentType.AMMO;
                if (type == "bonus")
                    equipmentType = EquipmentType.BONUS;
                if (type == "special")
                    equipmentType = EquipmentType.SPECIAL;
                m_slotsTypes.Add(equipmentType);
            }
        }

        // equipment Id
        public EquipmentInfo FindEquipment(int equipmentId)
        {
            // The id lookup is built on the first call. When an id appears twice, the first
            // EquipmentInfo in the sorted list is the one kept.
            if (m_equipmentsId == null)
            {
                m_equipmentsId = new Dictionary<int, EquipmentInfo>();
                foreach(var el in m_equipments)
                {
                    if (m_equipmentsId.ContainsKey(el.EquipmentEntry.id.Value)){
                        continue; //Баг с дублирующими оборудованиями
                    }

                    m_equipmentsId.Add(el.EquipmentEntry.id.Value, el);
                }
            }
            // Unknown ids return null instead of throwing.
            if (!m_equipmentsId.ContainsKey(equipmentId))
                return null;

            return m_equipmentsId[equipmentId];
        }

        public EquipmentType GetSlotType(int index)
        {
            // The index must lie within the set's slot count, because List indexing throws
            // otherwise.
            return m_slotsTypes[index];
        }
    }
}
