using System;
using System.Collections.Generic;
using MMO.Common.NetData;
using MMO.Common.Operations;
using StaticData;

namespace MMO.Client.Unity.Allevik
{
    /// <summary>
    /// The hangar part of the account: its vehicle items and slots as the server sends them, the
    /// daily tasks and the experience.
    /// </summary>
    public partial class Rc
    {
        /// <summary>
        /// The progress of each of the day's tasks, by task id.
        /// </summary>
        public Dictionary<int, int> Tasks = new Dictionary<int, int>();
        /// <summary>
        /// The tasks whose reward has been taken.
        /// </summary>
        public List<int> DoneTasks = new List<int>();
        /// <summary>
        /// When the day's tasks change; until the tasks are first fetched it is in the past.
        /// </summary>
        public DateTime TasksExpires { get; private set; }

        /// <summary>
        /// Per vehicle item id, the equipment in each of its equipment slots (-1 for an empty one).
        /// </summary>
        public Dictionary<int, List<int>> VehicleEquipmentSlots = new Dictionary<int, List<int>>();
        /// <summary>
        /// The count of each equipment in the account's store, by equipment id.
        /// </summary>
        public Dictionary<int, int> Equipments = new Dictionary<int, int>();

        public event Action OnItemsRefreshed;
        /// <summary>
        /// Fired by whoever learns that a vehicle slot has been bought.
        /// </summary>
        public Action OnBuySlot;
        /// <summary>
        /// Fires with the old and the new xp when the account's xp changes (Xp's setter).
        /// </summary>
        public event Action<int, int> OnXpChanges;

        partial void RegisterHangarOperations(OperationsManager opManager)
        {
            opManager.Register(new Operations.Cl2Rc_TryToRefreshTasks());
            opManager.Register(new Operations.Cl2Rc_TryToFinishTask());
        }

        public bool TryToGetVehicleItem(int vehicleId, out item vehicleItem)
        {
            vehicleItem = Items.Find(i => i.vehicle_id.Value == vehicleId);
            return vehicleItem != null;
        }

        public bool HasVehicle(int vehicleId)
        {
            item vehicleItem;
            return TryToGetVehicleItem(vehicleId, out vehicleItem);
        }

        /// <summary>
        /// The account's items and vehicle slots as the server holds them.
        /// </summary>
        public void OnRefreshItems(Cl2Rc_TryToRefreshItems.Response response)
        {
            Items.Clear();
            for (int i = 0; i < response.m_itemIds.Length; ++i)
            {
                Items.Add(new item
                {
                    id = new Sql2Cs.Variant<int>(response.m_itemIds[i]),
                    vehicle_id = new Sql2Cs.Variant<int>(response.m_vehicleIds[i]),
                    upgrade_tower = new Sql2Cs.Variant<int>(response.m_upgradeTower[i]),
                    upgrade_gun = new Sql2Cs.Variant<int>(response.m_upgradeGun[i]),
                    upgrade_armor = new Sql2Cs.Variant<int>(response.m_upgradeArmor[i]),
                    upgrade_engine = new Sql2Cs.Variant<int>(response.m_upgradeEngine[i]),
                    equipment_set_id = new Sql2Cs.Variant<int>(response.m_equipmentSetIds[i]),
                    eq_slot1_type = SlotType(response.m_slotTypes[i * 4]),
                    eq_slot1_count = new Sql2Cs.Variant<int>(response.m_slotCounts[i * 4]),
                    eq_slot2_type = SlotType(response.m_slotTypes[i * 4 + 1]),
                    eq_slot2_count = new Sql2Cs.Variant<int>(response.m_slotCounts[i * 4 + 1]),
                    eq_slot3_type = SlotType(response.m_slotTypes[i * 4 + 2]),
                    eq_slot3_count = new Sql2Cs.Variant<int>(response.m_slotCounts[i * 4 + 2]),
                    eq_slot4_type = SlotType(response.m_slotTypes[i * 4 + 3]),
                    eq_slot4_count = new Sql2Cs.Variant<int>(response.m_slotCounts[i * 4 + 3])
                });
            }

            VehicleSlots.Clear();
            VehicleSlots.AddRange(response.m_vehicleSlots);

            RefreshVehicleEquipmentsCount();
            RefreshSlotCountForVehicleList();
            if (OnItemsRefreshed != null)
                OnItemsRefreshed();
        }

        private static Sql2Cs.Variant<int> SlotType(int type)
        {
            return type < 0 ? new Sql2Cs.Variant<int>() : new Sql2Cs.Variant<int>(type);
        }

        public int EquipmentCount(int equipmentId)
        {
            int count;
            return Equipments.TryGetValue(equipmentId, out count) ? count : 0;
        }

        /// <summary>
        /// The account's stored equipment and what each vehicle item's equipment slots hold.
        /// </summary>
        public void OnRefreshEquipments(Cl2Rc_TryToRefreshEquipments.Response response)
        {
            Equipments.Clear();
            for (int i = 0; i < response.m_equipmentIds.Length; ++i)
                Equipments[response.m_equipmentIds[i]] = response.m_equipmentCounts[i];

            VehicleEquipmentSlots.Clear();
            for (int i = 0; i < response.m_slotItemIds.Length; ++i)
            {
                List<int> slots;
                if (!VehicleEquipmentSlots.TryGetValue(response.m_slotItemIds[i], out slots))
                {
                    slots = new List<int>();
                    VehicleEquipmentSlots.Add(response.m_slotItemIds[i], slots);
                }
                slots.Add(response.m_slotEquipmentIds[i]);
            }
        }

        public void OnRefreshTasks(Cl2Rc_TryToRefreshTasks.Response response)
        {
            Tasks.Clear();
            for (int i = 0; i < response.m_taskIds.Length; ++i)
                Tasks[response.m_taskIds[i]] = response.m_progress[i];

            DoneTasks.Clear();
            DoneTasks.AddRange(response.m_doneTaskIds);
            TasksExpires = DateTime.UtcNow.AddSeconds(response.m_secondsToExpire);
        }

        /// <summary>
        /// A task finished on the server: its reward is in the new balances.
        /// </summary>
        public void OnFinishTask(int taskId, Cl2Rc_TryToFinishTask.Response response)
        {
            if (!response.m_success)
                return;

            if (!DoneTasks.Contains(taskId))
                DoneTasks.Add(taskId);
            Golds = response.m_golds;
            Money = response.m_money;
        }

        partial void OnRc2Cl_TaskUpdate(Rc2Cl_TaskUpdate data)
        {
            Tasks[data.m_id] = data.m_progress;
        }
    }
}
