// Plain stand-in of the lobby server's hangar operations, written for this project: the vehicle
// items and vehicle slots of an account, its stored equipment and its daily tasks.
using System;
using System.Collections.Generic;
using System.Linq;
using MMO.Common.Operations;

namespace Server
{
    /// <summary>
    /// A vehicle that an account owns, with its upgrades and equipment slots.
    /// </summary>
    public class AccountItem
    {
        public int Id;
        public int VehicleId;
        public int UpgradeTower;
        public int UpgradeGun;
        public int UpgradeArmor;
        public int UpgradeEngine;
        public int EquipmentSetId;
        /// <summary>
        /// The equipment loaded in each of the four item slots (-1 for none) and its count.
        /// </summary>
        public int[] SlotTypes = { -1, -1, -1, -1 };
        public int[] SlotCounts = new int[4];
        /// <summary>
        /// The equipment set in each of the vehicle's equipment slots (-1 for an empty one).
        /// </summary>
        public List<int> EquipmentSlots = new List<int>();
    }

    public partial class Account
    {
        public List<AccountItem> Items = new List<AccountItem>();
        /// <summary>
        /// The vehicle in each vehicle slot; a negative id for an empty slot.
        /// </summary>
        public List<int> VehicleSlots = new List<int>();
        /// <summary>
        /// The count of each equipment in the account's store.
        /// </summary>
        public Dictionary<int, int> Equipments = new Dictionary<int, int>();
        public Dictionary<int, int> Tasks = new Dictionary<int, int>();
        public List<int> DoneTasks = new List<int>();
        public DateTime TasksExpire = DateTime.MinValue;

        /// <summary>
        /// A new account owns the first vehicle, in its first slot.
        /// </summary>
        public Account()
        {
            VehicleSlots.Add(-1);
            AddVehicle(1, true);
        }

        public int Level
        {
            get
            {
                int level = 0;
                foreach (var levelup in StaticDb.Instance.levelup.Values)
                {
                    if (Xp >= levelup.xp.Value && levelup.id.Value > level)
                        level = levelup.id.Value;
                }
                return level;
            }
        }

        /// <summary>
        /// Gives the account a vehicle: the first equipment of its set loaded to a full pack in its
        /// first slot; with bToFreeSlot it takes the first empty vehicle slot.
        /// </summary>
        public AccountItem AddVehicle(int vehicleId, bool bToFreeSlot)
        {
            var item = new AccountItem { Id = Items.Count + 1, VehicleId = vehicleId };
            StaticData.vehicle vehicle;
            StaticData.equipment_set set;
            if (StaticDb.Instance.vehicle.TryGetValue(vehicleId, out vehicle)
                && StaticDb.Instance.equipment_set.TryGetValue(vehicle.equipment_set_id.Value, out set))
            {
                item.EquipmentSetId = set.id.Value;
                int first = int.Parse(set.entries.Value.Split(';')[0]);
                StaticData.equipment_entry entry;
                if (StaticDb.Instance.equipment_entry.TryGetValue(first, out entry))
                {
                    item.SlotTypes[0] = first;
                    item.SlotCounts[0] = entry.pack_size.Value;
                    item.EquipmentSlots.Add(first);
                }
            }
            Items.Add(item);

            if (bToFreeSlot)
            {
                int slot = VehicleSlots.FindIndex(id => id < 0);
                if (slot >= 0)
                    VehicleSlots[slot] = vehicleId;
            }
            return item;
        }
    }

    public class Hangar
    {
        public Hangar(Host host)
        {
            host.Handle<Cl2Rc_TryToRefreshItems.Request, Cl2Rc_TryToRefreshItems.Response>(EType.Cl2Rc_TryToRefreshItems, RefreshItems);
            host.Handle<Cl2Rc_TryToRefreshEquipments.Request, Cl2Rc_TryToRefreshEquipments.Response>(EType.Cl2Rc_TryToRefreshEquipments, RefreshEquipments);
            host.Handle<Cl2Rc_TryToRefreshTasks.Request, Cl2Rc_TryToRefreshTasks.Response>(EType.Cl2Rc_TryToRefreshTasks, RefreshTasks);
            host.Handle<Cl2Rc_TryToFinishTask.Request, Cl2Rc_TryToFinishTask.Response>(EType.Cl2Rc_TryToFinishTask, FinishTask);
        }

        private static void RefreshItems(Client client, Cl2Rc_TryToRefreshItems.Request request, Cl2Rc_TryToRefreshItems.Response response)
        {
            var items = client.Account != null ? client.Account.Items : new List<AccountItem>();
            response.m_itemIds = items.Select(i => i.Id).ToArray();
            response.m_vehicleIds = items.Select(i => i.VehicleId).ToArray();
            response.m_upgradeTower = items.Select(i => i.UpgradeTower).ToArray();
            response.m_upgradeGun = items.Select(i => i.UpgradeGun).ToArray();
            response.m_upgradeArmor = items.Select(i => i.UpgradeArmor).ToArray();
            response.m_upgradeEngine = items.Select(i => i.UpgradeEngine).ToArray();
            response.m_equipmentSetIds = items.Select(i => i.EquipmentSetId).ToArray();
            response.m_slotTypes = items.SelectMany(i => i.SlotTypes).ToArray();
            response.m_slotCounts = items.SelectMany(i => i.SlotCounts).ToArray();
            response.m_vehicleSlots = client.Account != null ? client.Account.VehicleSlots.ToArray() : new int[0];
        }

        private static void RefreshEquipments(Client client, Cl2Rc_TryToRefreshEquipments.Request request, Cl2Rc_TryToRefreshEquipments.Response response)
        {
            var equipments = client.Account != null ? client.Account.Equipments : new Dictionary<int, int>();
            var items = client.Account != null ? client.Account.Items : new List<AccountItem>();
            response.m_equipmentIds = equipments.Keys.ToArray();
            response.m_equipmentCounts = equipments.Values.ToArray();
            response.m_slotItemIds = items.SelectMany(i => i.EquipmentSlots.Select(slot => i.Id)).ToArray();
            response.m_slotEquipmentIds = items.SelectMany(i => i.EquipmentSlots).ToArray();
        }

        /// <summary>
        /// The day's tasks: every task of the data, started again each UTC day.
        /// </summary>
        private static void RefreshTasks(Client client, Cl2Rc_TryToRefreshTasks.Request request, Cl2Rc_TryToRefreshTasks.Response response)
        {
            var account = client.Account;
            if (account == null)
            {
                response.m_taskIds = new int[0];
                response.m_progress = new int[0];
                response.m_doneTaskIds = new int[0];
                return;
            }

            if (account.TasksExpire <= DateTime.UtcNow)
            {
                account.Tasks.Clear();
                account.DoneTasks.Clear();
                foreach (var task in StaticDb.Instance.tasks.Values)
                    account.Tasks[task.id.Value] = 0;
                account.TasksExpire = DateTime.UtcNow.Date.AddDays(1);
            }

            response.m_taskIds = account.Tasks.Keys.ToArray();
            response.m_progress = account.Tasks.Values.ToArray();
            response.m_doneTaskIds = account.DoneTasks.ToArray();
            response.m_secondsToExpire = (int)(account.TasksExpire - DateTime.UtcNow).TotalSeconds;
        }

        /// <summary>
        /// A task whose steps are all made pays once what its row shows: its money where it has any,
        /// else its coins times the account's level.
        /// </summary>
        private static void FinishTask(Client client, Cl2Rc_TryToFinishTask.Request request, Cl2Rc_TryToFinishTask.Response response)
        {
            var account = client.Account;
            if (account == null)
                return;

            int progress;
            StaticData.tasks task;
            if (account.Tasks.TryGetValue(request.m_taskId, out progress)
                && StaticDb.Instance.tasks.TryGetValue(request.m_taskId, out task)
                && progress >= task.step_count.Value
                && !account.DoneTasks.Contains(request.m_taskId))
            {
                account.DoneTasks.Add(request.m_taskId);
                if (task.money_reward.Value > 0)
                    account.Money += task.money_reward.Value;
                else
                    account.Golds += task.coins_reward.Value * Math.Max(1, account.Level);
                response.m_success = true;
            }

            response.m_golds = account.Golds;
            response.m_money = account.Money;
        }
    }
}
