using System;
using System.Collections.Generic;
using MMO.Common.NetData;
using MMO.Common.Operations;
using StaticData;

namespace MMO.Client.Unity.Allevik
{
    /// <summary>
    /// The arsenal part of the account: the vehicles' upgrades, the equipment bought into the
    /// store, and the vehicle and equipment slots.
    /// </summary>
    public partial class Rc
    {
        /// <summary>
        /// The store count of one equipment that the warehouse shows as full; the server may tell
        /// another.
        /// </summary>
        public int BaseEquipmentLimit { get; set; } = 100;
        /// <summary>
        /// Per vehicle id, the equipment bought for it (by equipment id) and its price.
        /// </summary>
        public Dictionary<int, Dictionary<int, EquipmentBuyEntry>> EquipmentBuyInfo = new Dictionary<int, Dictionary<int, EquipmentBuyEntry>>();

        public event Action<Rc2Cl_ChangeItemUpgrade> OnChangeItemUpgrade;
        public event Action OnEquipmentSlotChanged;
        public event Action OnVehicleSlotRefreshed;

        partial void RegisterUpgradeOperations(OperationsManager opManager)
        {
            opManager.Register(new Operations.Cl2Rc_TryStartUpgrade());
            opManager.Register(new Operations.Cl2Rc_TryBuyEquipment());
            opManager.Register(new Operations.Cl2Rc_GetEquipmentSlots());
            opManager.Register(new Operations.Cl2Rc_TryToBuySlot());
            opManager.Register(new Operations.Cl2Rc_TryToChangeSlot());
        }

        /// <summary>
        /// The equipment in each equipment slot of the vehicle's item, or null while the server
        /// has not told them.
        /// </summary>
        public List<int> GetVehicleSlots(int vehicleId)
        {
            item vehicleItem;
            List<int> slots;
            if (TryToGetVehicleItem(vehicleId, out vehicleItem) && VehicleEquipmentSlots.TryGetValue(vehicleItem.id.Value, out slots))
                return slots;
            return null;
        }

        /// <summary>
        /// The upgrade that runs on the account: its item's level is kept negative (minus the
        /// level being built) until it ends.
        /// </summary>
        public void OnStartUpgrade(Operations.Cl2Rc_TryStartUpgrade.Response response)
        {
            if (response.m_iErrorCode != (int)EUpgradeRetCode.eOK)
                return;

            Golds = response.m_golds;
            Money = response.m_money;
            ActiveUpgrade = new ActiveUpgrade
            {
                VehicleId = response.m_vehicleId,
                ItemId = response.m_itemId,
                UpgradeType = (EUpgradeType)response.m_upgradeType,
                Level = response.m_level,
                TimeDiff = response.m_elapsed,
                ResponceTime = UnityEngine.Time.time
            };

            item upgradeItem = Items.Find(i => i.id.Value == response.m_itemId);
            if (upgradeItem != null)
                SetUpgradeLevel(upgradeItem, ActiveUpgrade.UpgradeType, -response.m_level);
        }

        /// <summary>
        /// The running upgrade ended: its level is the item's now, and the listeners of
        /// OnFihishUpgrade find it in LastUpgradeInfo.
        /// </summary>
        public void OnEndUpgrade(Operations.Cl2Rc_TryEndUpgrade.Response response)
        {
            if (response.m_retCode != (int)EUpgradeRetCode.eOK || ActiveUpgrade == null)
                return;

            Money = response.m_money;
            item upgradeItem = Items.Find(i => i.id.Value == ActiveUpgrade.ItemId);
            if (upgradeItem != null)
                SetUpgradeLevel(upgradeItem, ActiveUpgrade.UpgradeType, ActiveUpgrade.Level);

            LastUpgradeInfo = new[] { ActiveUpgrade.VehicleId, (int)ActiveUpgrade.UpgradeType };
            ActiveUpgrade = null;
            FireFinishUpgrade();
        }

        private void FireFinishUpgrade()
        {
            if (OnFihishUpgrade != null)
                OnFihishUpgrade();
        }

        private static void SetUpgradeLevel(item upgradeItem, EUpgradeType type, int level)
        {
            switch (type)
            {
                case EUpgradeType.eTOWER:
                    upgradeItem.upgrade_tower = new Sql2Cs.Variant<int>(level);
                    break;
                case EUpgradeType.eCANNON:
                    upgradeItem.upgrade_gun = new Sql2Cs.Variant<int>(level);
                    break;
                case EUpgradeType.eARMOR:
                    upgradeItem.upgrade_armor = new Sql2Cs.Variant<int>(level);
                    break;
                case EUpgradeType.eENGINE:
                    upgradeItem.upgrade_engine = new Sql2Cs.Variant<int>(level);
                    break;
            }
        }

        partial void OnRc2Cl_ChangeItemUpgrade(Rc2Cl_ChangeItemUpgrade data)
        {
            item upgradeItem;
            if (TryToGetVehicleItem(data.m_vehicleId, out upgradeItem))
            {
                upgradeItem.upgrade_tower = new Sql2Cs.Variant<int>(data.m_upgradeTower);
                upgradeItem.upgrade_gun = new Sql2Cs.Variant<int>(data.m_upgradeGun);
                upgradeItem.upgrade_armor = new Sql2Cs.Variant<int>(data.m_upgradeArmor);
                upgradeItem.upgrade_engine = new Sql2Cs.Variant<int>(data.m_upgradeEngine);
            }

            if (OnChangeItemUpgrade != null)
                OnChangeItemUpgrade(data);
        }

        public void OnBuyEquipment(int equipmentId, Operations.Cl2Rc_TryBuyEquipment.Response response)
        {
            if (!response.m_success)
                return;

            Equipments[equipmentId] = response.m_count;
            Golds = response.m_golds;
            Money = response.m_money;

            // Recorded for the first vehicle whose slots hold the equipment, at its price (above
            // zero in coins, below zero in money).
            int price = StaticDb.Instance.equipment_entry[equipmentId].price.Value;
            foreach (var vehicle in VehiclesEquipments)
            {
                if (!vehicle.Value.ContainsKey(equipmentId))
                    continue;
                if (!EquipmentBuyInfo.ContainsKey(vehicle.Key))
                    EquipmentBuyInfo[vehicle.Key] = new Dictionary<int, EquipmentBuyEntry>();
                EquipmentBuyEntry entry;
                if (!EquipmentBuyInfo[vehicle.Key].TryGetValue(equipmentId, out entry))
                    EquipmentBuyInfo[vehicle.Key][equipmentId] = entry = new EquipmentBuyEntry { m_id = equipmentId };
                entry.m_price_soft += Math.Max(0, price);
                entry.m_price_hard += Math.Max(0, -price);
                break;
            }
        }

        public void OnEquipmentSlots(int itemId, int[] slotTypes, int[] slotCounts)
        {
            SetEquipmentSlots(itemId, slotTypes, slotCounts);
            if (OnVehicleSlotRefreshed != null)
                OnVehicleSlotRefreshed();
        }

        /// <summary>
        /// An item id below zero: a vehicle slot of the account was bought; else an equipment slot
        /// of that item.
        /// </summary>
        public void OnBuySlotResponse(int itemId, Operations.Cl2Rc_TryToBuySlot.Response response)
        {
            if (!response.m_success)
                return;

            Golds = response.m_golds;
            Money = response.m_money;
            if (itemId < 0)
            {
                VehicleSlots.Clear();
                VehicleSlots.AddRange(response.m_slots);
                RefreshSlotCountForVehicleList();
                if (OnBuySlot != null)
                    OnBuySlot();
                return;
            }

            SetEquipmentSlots(itemId, response.m_slots, response.m_slotCounts);
            if (OnEquipmentSlotChanged != null)
                OnEquipmentSlotChanged();
        }

        /// <summary>
        /// As OnBuySlotResponse: a vehicle slot when the item id is below zero, else an equipment
        /// slot of the item.
        /// </summary>
        public void OnChangeSlotResponse(int itemId, int slot, Operations.Cl2Rc_TryToChangeSlot.Response response)
        {
            if (!response.m_success)
                return;

            if (itemId < 0)
            {
                VehicleSlots.Clear();
                VehicleSlots.AddRange(response.m_slots);
                RefreshSlotCountForVehicleList();
                return;
            }

            MoveSlotsToStore(itemId, 1);
            SetEquipmentSlots(itemId, response.m_slots, response.m_slotCounts);
            MoveSlotsToStore(itemId, -1);
            if (OnEquipmentSlotChanged != null)
                OnEquipmentSlotChanged();
        }

        /// <summary>
        /// What the item's equipment slots hold goes back to the store (sign 1) or comes from it
        /// (sign -1), as the server moves it on a load or unload.
        /// </summary>
        private void MoveSlotsToStore(int itemId, int sign)
        {
            item slotsItem = Items.Find(i => i.id.Value == itemId);
            if (slotsItem == null)
                return;

            var types = new[] { slotsItem.eq_slot1_type, slotsItem.eq_slot2_type, slotsItem.eq_slot3_type, slotsItem.eq_slot4_type };
            var counts = new[] { slotsItem.eq_slot1_count, slotsItem.eq_slot2_count, slotsItem.eq_slot3_count, slotsItem.eq_slot4_count };
            for (int slot = 0; slot < types.Length; ++slot)
            {
                if (!types[slot].IsNull)
                    Equipments[types[slot].Value] = EquipmentCount(types[slot].Value) + sign * counts[slot].GetValOrDefault(0);
            }
        }

        /// <summary>
        /// The equipment (-1 for none) and count in each equipment slot that the item owns; the
        /// item's four slot columns follow them.
        /// </summary>
        private void SetEquipmentSlots(int itemId, int[] slotTypes, int[] slotCounts)
        {
            VehicleEquipmentSlots[itemId] = new List<int>(slotTypes);

            item slotsItem = Items.Find(i => i.id.Value == itemId);
            if (slotsItem == null)
                return;

            for (int slot = 0; slot < 4; ++slot)
            {
                int type = slot < slotTypes.Length ? slotTypes[slot] : -1;
                var typeValue = SlotType(type);
                var countValue = new Sql2Cs.Variant<int>(slot < slotCounts.Length ? slotCounts[slot] : 0);
                switch (slot)
                {
                    case 0:
                        slotsItem.eq_slot1_type = typeValue;
                        slotsItem.eq_slot1_count = countValue;
                        break;
                    case 1:
                        slotsItem.eq_slot2_type = typeValue;
                        slotsItem.eq_slot2_count = countValue;
                        break;
                    case 2:
                        slotsItem.eq_slot3_type = typeValue;
                        slotsItem.eq_slot3_count = countValue;
                        break;
                    case 3:
                        slotsItem.eq_slot4_type = typeValue;
                        slotsItem.eq_slot4_count = countValue;
                        break;
                }
            }
            RefreshVehicleEquipmentsCount();
        }
    }
}
