// Plain stand-in of the lobby server's upgrades operations, written for this project: the upgrade
// that runs on an account (one at a time, timed by vehicle_upgrades.required_time), equipment bought
// into the store at equipment_entry's price, and the vehicle and equipment slots.
using System;
using System.Collections.Generic;
using System.Linq;
using MMO.Common.NetData;
using MMO.Common.Operations;

namespace Server
{
    /// <summary>
    /// An upgrade that runs: the level being built of one type of an item.
    /// </summary>
    public class AccountUpgrade
    {
        public AccountItem Item;
        public EUpgradeType Type;
        public int Level;
        public DateTime Started;
        public int RequiredTime;

        public int Elapsed
        {
            get { return (int)(DateTime.UtcNow - Started).TotalSeconds; }
        }
    }

    public partial class Account
    {
        /// <summary>
        /// Null while no upgrade runs.
        /// </summary>
        public AccountUpgrade RunningUpgrade;
    }

    public class Upgrades
    {
        private const int c_slots = 4;
        private static readonly string[] s_vehicleSlotPrices = { "slot_coins_price", "slot_money_price", "slot_money_price_2" };
        private static readonly string[] s_equipmentSlotPrices = { "ammo_slot_coins_price", "ammo_slot_money_price", "ammo_slot_money_price_2" };

        private readonly Lobby m_lobby;

        public Upgrades(Host host)
        {
            m_lobby = host.Lobby;
            m_lobby.Variables.TryAdd("slot_coins_price", 1000);
            m_lobby.Variables.TryAdd("slot_money_price", 20);
            m_lobby.Variables.TryAdd("slot_money_price_2", 50);
            m_lobby.Variables.TryAdd("ammo_slot_coins_price", 500);
            m_lobby.Variables.TryAdd("ammo_slot_money_price", 10);
            m_lobby.Variables.TryAdd("ammo_slot_money_price_2", 20);
            m_lobby.Variables.TryAdd("base_equipment_limit", 50);

            host.Handle<Cl2Rc_TryStartUpgrade.Request, Cl2Rc_TryStartUpgrade.Response>(EType.Cl2Rc_TryStartUpgrade, StartUpgrade);
            host.Handle<Cl2Rc_TryEndUpgrade.Request, Cl2Rc_TryEndUpgrade.Response>(EType.Cl2Rc_TryEndUpgrade, EndUpgrade);
            host.Handle<Cl2Rc_TryBuyEquipment.Request, Cl2Rc_TryBuyEquipment.Response>(EType.Cl2Rc_TryBuyEquipment, BuyEquipment);
            host.Handle<Cl2Rc_GetEquipmentSlots.Request, Cl2Rc_GetEquipmentSlots.Response>(EType.Cl2Rc_GetEquipmentSlots, GetEquipmentSlots);
            host.Handle<Cl2Rc_TryToBuySlot.Request, Cl2Rc_TryToBuySlot.Response>(EType.Cl2Rc_TryToBuySlot, BuySlot);
            host.Handle<Cl2Rc_TryToChangeSlot.Request, Cl2Rc_TryToChangeSlot.Response>(EType.Cl2Rc_TryToChangeSlot, ChangeSlot);
        }

        /// <summary>
        /// The steps of a vehicle's upgrade table, in order: step n is bought at level n - 1.
        /// </summary>
        private static List<StaticData.vehicle_upgrades> Steps(int vehicleId)
        {
            StaticData.vehicle vehicle;
            if (!StaticDb.Instance.vehicle.TryGetValue(vehicleId, out vehicle))
                return new List<StaticData.vehicle_upgrades>();
            return StaticDb.Instance.vehicle_upgrades.Values
                .Where(upgrade => upgrade.name_id.Value == vehicle.upgrade_table.Value)
                .OrderBy(upgrade => upgrade.step.Value)
                .ToList();
        }

        private static int GetLevel(AccountItem item, EUpgradeType type)
        {
            switch (type)
            {
                case EUpgradeType.eTOWER: return item.UpgradeTower;
                case EUpgradeType.eCANNON: return item.UpgradeGun;
                case EUpgradeType.eARMOR: return item.UpgradeArmor;
                default: return item.UpgradeEngine;
            }
        }

        private static void SetLevel(AccountItem item, EUpgradeType type, int level)
        {
            switch (type)
            {
                case EUpgradeType.eTOWER: item.UpgradeTower = level; break;
                case EUpgradeType.eCANNON: item.UpgradeGun = level; break;
                case EUpgradeType.eARMOR: item.UpgradeArmor = level; break;
                default: item.UpgradeEngine = level; break;
            }
        }

        /// <summary>
        /// Takes the price from the balance that it is in; false, taking nothing, when it is short.
        /// </summary>
        private static bool TryPay(Account account, bool inCoins, int price)
        {
            if (inCoins)
            {
                if (account.Golds < price)
                    return false;
                account.Golds -= price;
                return true;
            }
            if (account.Money < price)
                return false;
            account.Money -= price;
            return true;
        }

        /// <summary>
        /// With m_bCheck only tells the upgrade that runs; else starts the next step of the type,
        /// paid in the larger of its two prices (coins when coins are larger), and keeps the
        /// item's level at minus the level being built until it ends.
        /// </summary>
        private static void StartUpgrade(Client client, Cl2Rc_TryStartUpgrade.Request request, Cl2Rc_TryStartUpgrade.Response response)
        {
            var account = client.Account;
            response.m_iErrorCode = (int)EUpgradeRetCode.eINVALID_DATA;
            if (account == null)
                return;

            response.m_golds = account.Golds;
            response.m_money = account.Money;
            if (account.RunningUpgrade != null)
            {
                FillRunning(account, response);
                response.m_iErrorCode = (int)(request.m_bCheck ? EUpgradeRetCode.eOK : EUpgradeRetCode.eOTHER_UPGRADE);
                return;
            }
            if (request.m_bCheck)
                return;

            var type = (EUpgradeType)request.m_upgradeType;
            var item = account.Items.Find(i => i.VehicleId == request.m_vehicleId);
            if (item == null)
                return;

            var steps = Steps(item.VehicleId);
            int level = GetLevel(item, type);
            if (level < 0 || level >= steps.Count)
                return;

            var step = steps[level];
            bool inCoins = step.price_coins.Value > step.price_money.Value;
            if (!TryPay(account, inCoins, Math.Max(step.price_coins.Value, step.price_money.Value)))
            {
                response.m_iErrorCode = (int)EUpgradeRetCode.eNO_MONEY;
                return;
            }

            account.RunningUpgrade = new AccountUpgrade
            {
                Item = item,
                Type = type,
                Level = level + 1,
                Started = DateTime.UtcNow,
                RequiredTime = step.required_time.Value
            };
            SetLevel(item, type, -(level + 1));

            response.m_golds = account.Golds;
            response.m_money = account.Money;
            FillRunning(account, response);
            response.m_iErrorCode = (int)EUpgradeRetCode.eOK;
        }

        private static void FillRunning(Account account, Cl2Rc_TryStartUpgrade.Response response)
        {
            var running = account.RunningUpgrade;
            response.m_vehicleId = running.Item.VehicleId;
            response.m_itemId = running.Item.Id;
            response.m_upgradeType = (byte)running.Type;
            response.m_level = running.Level;
            response.m_elapsed = running.Elapsed;
        }

        /// <summary>
        /// Cubes to end an upgrade at once: 1 under 10 minutes left, else 2 per whole 10 minutes.
        /// </summary>
        private static int AcceleratePrice(int seconds)
        {
            var minutes = TimeSpan.FromSeconds(seconds).TotalMinutes;
            return minutes < 10 ? 1 : (int)Math.Floor(minutes / 10) * 2;
        }

        /// <summary>
        /// Ends the running upgrade when its time has gone, or at once for cubes when forced; the
        /// item's new levels then go to the client as Rc2Cl_ChangeItemUpgrade.
        /// </summary>
        private static void EndUpgrade(Client client, Cl2Rc_TryEndUpgrade.Request request, Cl2Rc_TryEndUpgrade.Response response)
        {
            var account = client.Account;
            response.m_retCode = (int)EUpgradeRetCode.eINVALID_DATA;
            if (account == null)
                return;

            response.m_money = account.Money;
            var running = account.RunningUpgrade;
            if (running == null || running.Item.Id != request.m_itemId || (byte)running.Type != request.m_upgradeType)
                return;

            int left = running.RequiredTime - running.Elapsed;
            if (left > 0)
            {
                if (!request.m_bForce)
                    return;
                if (!TryPay(account, false, AcceleratePrice(left)))
                {
                    response.m_retCode = (int)EUpgradeRetCode.eNO_MONEY;
                    return;
                }
            }

            var item = running.Item;
            SetLevel(item, running.Type, running.Level);
            account.RunningUpgrade = null;
            response.m_retCode = (int)EUpgradeRetCode.eOK;
            response.m_money = account.Money;

            client.Send(new Rc2Cl_ChangeItemUpgrade(item.VehicleId, (byte)item.UpgradeTower, (byte)item.UpgradeGun, (byte)item.UpgradeArmor, (byte)item.UpgradeEngine));
        }

        /// <summary>
        /// One pack (pack_size) of the equipment into the store: a price above zero in coins,
        /// below zero in cubes.
        /// </summary>
        private static void BuyEquipment(Client client, Cl2Rc_TryBuyEquipment.Request request, Cl2Rc_TryBuyEquipment.Response response)
        {
            var account = client.Account;
            if (account == null)
                return;

            StaticData.equipment_entry entry;
            if (StaticDb.Instance.equipment_entry.TryGetValue(request.m_equipmentId, out entry)
                && entry.enabled.Value > 0
                && TryPay(account, entry.price.Value > 0, Math.Abs(entry.price.Value)))
            {
                int count;
                account.Equipments.TryGetValue(entry.id.Value, out count);
                account.Equipments[entry.id.Value] = count + entry.pack_size.Value;
                response.m_success = true;
            }

            int stored;
            account.Equipments.TryGetValue(request.m_equipmentId, out stored);
            response.m_count = stored;
            response.m_golds = account.Golds;
            response.m_money = account.Money;
        }

        private static void FillEquipmentSlots(AccountItem item, out int[] slots, out int[] counts)
        {
            slots = item.EquipmentSlots.ToArray();
            counts = item.SlotCounts.Take(item.EquipmentSlots.Count).ToArray();
        }

        private static void GetEquipmentSlots(Client client, Cl2Rc_GetEquipmentSlots.Request request, Cl2Rc_GetEquipmentSlots.Response response)
        {
            response.m_slotTypes = new int[0];
            response.m_slotCounts = new int[0];
            var item = client.Account != null ? client.Account.Items.Find(i => i.Id == request.m_itemId) : null;
            if (item == null)
                return;

            FillEquipmentSlots(item, out response.m_slotTypes, out response.m_slotCounts);
            response.m_success = true;
        }

        private static bool IsVehicleSet(string setType)
        {
            return setType == StaticDb.Instance.set_type[1].name.Value;
        }

        /// <summary>
        /// The price of the slot after `owned`: the second slot in coins, the later ones in cubes,
        /// each its own server variable.
        /// </summary>
        private bool TryPaySlot(Account account, string[] priceNames, int owned)
        {
            if (owned < 1 || owned >= c_slots)
                return false;
            return TryPay(account, owned == 1, (int)m_lobby.Variables[priceNames[owned - 1]]);
        }

        private void BuySlot(Client client, Cl2Rc_TryToBuySlot.Request request, Cl2Rc_TryToBuySlot.Response response)
        {
            var account = client.Account;
            response.m_slots = new int[0];
            response.m_slotCounts = new int[0];
            if (account == null)
                return;

            if (IsVehicleSet(request.m_setType))
            {
                if (TryPaySlot(account, s_vehicleSlotPrices, account.VehicleSlots.Count))
                {
                    account.VehicleSlots.Add(-1);
                    response.m_success = true;
                }
                response.m_slots = account.VehicleSlots.ToArray();
            }
            else
            {
                var item = account.Items.Find(i => i.Id == request.m_itemId);
                if (item == null)
                    return;
                int owned = item.EquipmentSlots.Count;
                if (TryPaySlot(account, s_equipmentSlotPrices, owned))
                {
                    item.EquipmentSlots.Add(-1);
                    item.SlotTypes[owned] = -1;
                    item.SlotCounts[owned] = 0;
                    response.m_success = true;
                }
                FillEquipmentSlots(item, out response.m_slots, out response.m_slotCounts);
            }

            response.m_golds = account.Golds;
            response.m_money = account.Money;
        }

        /// <summary>
        /// A vehicle that the account owns goes to a vehicle slot (trading places with what was
        /// there if it stood in another); an equipment of the item's set goes to an equipment slot,
        /// loaded from the store with as many as it holds up to its count in the set, or -1 empties
        /// it. What the equipment slot held goes back to the store.
        /// </summary>
        private static void ChangeSlot(Client client, Cl2Rc_TryToChangeSlot.Request request, Cl2Rc_TryToChangeSlot.Response response)
        {
            var account = client.Account;
            response.m_slots = new int[0];
            response.m_slotCounts = new int[0];
            if (account == null)
                return;

            int index = request.m_slot - 1;
            if (IsVehicleSet(request.m_setType))
            {
                if (index >= 0 && index < account.VehicleSlots.Count && account.Items.Exists(i => i.VehicleId == request.m_id))
                {
                    int previous = account.VehicleSlots.IndexOf(request.m_id);
                    if (previous >= 0)
                        account.VehicleSlots[previous] = account.VehicleSlots[index];
                    account.VehicleSlots[index] = request.m_id;
                    response.m_success = true;
                }
                response.m_slots = account.VehicleSlots.ToArray();
                return;
            }

            var item = account.Items.Find(i => i.Id == request.m_itemId);
            if (item == null)
                return;

            if (index >= 0 && index < item.EquipmentSlots.Count)
            {
                if (request.m_id < 0)
                {
                    Unload(account, item, index);
                    item.EquipmentSlots[index] = -1;
                    item.SlotTypes[index] = -1;
                    response.m_success = true;
                }
                else
                {
                    int baseCount = BaseCount(item.EquipmentSetId, request.m_id);
                    if (baseCount > 0)
                    {
                        Unload(account, item, index);
                        int stored;
                        account.Equipments.TryGetValue(request.m_id, out stored);
                        item.EquipmentSlots[index] = request.m_id;
                        item.SlotTypes[index] = request.m_id;
                        item.SlotCounts[index] = Math.Min(stored, baseCount);
                        account.Equipments[request.m_id] = stored - item.SlotCounts[index];
                        response.m_success = true;
                    }
                }
            }
            FillEquipmentSlots(item, out response.m_slots, out response.m_slotCounts);
        }

        /// <summary>
        /// The equipment slot's items back to the store.
        /// </summary>
        private static void Unload(Account account, AccountItem item, int index)
        {
            int type = item.SlotTypes[index];
            if (type >= 0)
            {
                int stored;
                account.Equipments.TryGetValue(type, out stored);
                account.Equipments[type] = stored + item.SlotCounts[index];
            }
            item.SlotCounts[index] = 0;
        }

        /// <summary>
        /// The count of the equipment in the set's entries_count; 0 when the set has no such entry.
        /// </summary>
        private static int BaseCount(int equipmentSetId, int equipmentId)
        {
            StaticData.equipment_set set;
            if (!StaticDb.Instance.equipment_set.TryGetValue(equipmentSetId, out set))
                return 0;
            var entries = set.entries.Value.Split(';');
            var counts = set.entries_count.Value.Split(';');
            for (int i = 0; i < entries.Length && i < counts.Length; ++i)
            {
                if (int.Parse(entries[i]) == equipmentId)
                    return int.Parse(counts[i]);
            }
            return 0;
        }
    }
}
