using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using MMO.Common;
using MMO.Common.NetData;
using MMO.Common.Operations;
using StaticData;

namespace MMO.Client.Unity.Allevik
{
    /// <summary>
    /// The lobby server ("Rc") connection and the account that it serves: the peer's listener,
    /// the operations sent through it, and what the server tells of the account.
    /// </summary>
    public class Rc : IPhotonPeerListener
    {
        public static Rc Instance { get; private set; }

        private readonly IRcListener m_listener;
        private Peer m_peer;

        public Rc(IRcListener listener, NetSettings settings)
        {
            m_listener = listener;
            NetSettings = settings;
            UpgradeManager = new UpgradeManager(this);
            Instance = this;
        }

        public NetSettings NetSettings { get; private set; }
        public ERcConnectState ConnectState { get; private set; }

        public int AccountId { get; set; }
        public int AccountType { get; set; }
        public string Token { get; set; }
        public int Golds { get; set; }
        public int Money { get; set; }
        public int Xp { get; set; }

        public List<item> Items = new List<item>();
        /// <summary>
        /// The vehicle in each of the account's vehicle slots; 0 or less is an empty slot.
        /// </summary>
        public List<int> VehicleSlots = new List<int>();
        /// <summary>
        /// Per vehicle id, the equipment it carries: equipment id to count and full load.
        /// </summary>
        public Dictionary<int, Dictionary<int, VehicleSlotEqipment>> VehiclesEquipments = new Dictionary<int, Dictionary<int, VehicleSlotEqipment>>();

        public UpgradeManager UpgradeManager { get; private set; }
        public ActiveUpgrade ActiveUpgrade { get; set; }

        public Action<item> OnItemHasBeenBought;
        public event Action OnSlotChanged;

        public bool Init(Peer peer)
        {
            m_peer = peer;
            m_peer.OpManager.Register(new Operations.TryBuyVehicle());
            m_peer.OpManager.Register(new Operations.Cl2Rc_TryAddFriend());
            m_peer.OpManager.Register(new Operations.Cl2Rc_GetServerVariables());
            m_peer.OpManager.Register(new Operations.Cl2Rc_TryEndUpgrade());
            m_peer.OpManager.Register(new Operations.Cl2Rc_TryToRefreshEquipments());
            m_peer.OpManager.Register(new Operations.Cl2Rc_TryToRefreshItems());

            ConnectState = ERcConnectState.WAITING_FOR_CONNECT;
            if (m_peer.Connect(NetSettings.DeterminatedServerAddress, NetSettings.ApplicationName))
                return true;

            ConnectState = ERcConnectState.DISCONNECT;
            return false;
        }

        /// <summary>
        /// Runs each frame: hands what the server sent to the listeners and ticks the operations
        /// that wait for a response.
        /// </summary>
        public void Update()
        {
            if (m_peer == null)
                return;

            m_peer.Service();
            m_peer.OpManager.Update();
            UpgradeManager.Update();
        }

        public bool RequestOperation(EType eType, IOperationHandler handler, Action<IOperationHandler, EOpRet> finishCallback, bool bReliable = false)
        {
            if (m_peer == null)
                return false;

            return m_peer.OpManager.RequestOperation(eType, handler, finishCallback, bReliable);
        }

        /// <summary>
        /// The battle's rewards for the account's avatar.
        /// </summary>
        public void OnGameEnd(GameEnd data, string avatarId)
        {
            int value;
            if (data.m_arAddGolds.TryGetValue(avatarId, out value))
                Golds += value;
            if (data.m_arAddMoney.TryGetValue(avatarId, out value))
                Money += value;
            if (data.m_arXp.TryGetValue(avatarId, out value))
                Xp += value;
        }

        /// <summary>
        /// Adds an item of the account; with bToFreeSlot its vehicle takes the first empty slot.
        /// </summary>
        public void AddItem(item newItem, bool bToFreeSlot)
        {
            Items.Add(newItem);
            if (!bToFreeSlot)
                return;

            int slot = VehicleSlots.FindIndex(vehicleId => vehicleId <= 0);
            if (slot >= 0)
                VehicleSlots[slot] = newItem.vehicle_id.Value;
        }

        /// <summary>
        /// Tells the vehicle lists that the slots changed.
        /// </summary>
        public void RefreshSlotCountForVehicleList()
        {
            if (OnSlotChanged != null)
                OnSlotChanged();
        }

        /// <summary>
        /// Counts each vehicle's equipment again from its item's equipment slots.
        /// </summary>
        public void RefreshVehicleEquipmentsCount()
        {
            VehiclesEquipments.Clear();
            foreach (var vehicleItem in Items)
            {
                var equipment = new Dictionary<int, VehicleSlotEqipment>();
                AddSlotEquipment(equipment, vehicleItem.eq_slot1_type, vehicleItem.eq_slot1_count);
                AddSlotEquipment(equipment, vehicleItem.eq_slot2_type, vehicleItem.eq_slot2_count);
                AddSlotEquipment(equipment, vehicleItem.eq_slot3_type, vehicleItem.eq_slot3_count);
                AddSlotEquipment(equipment, vehicleItem.eq_slot4_type, vehicleItem.eq_slot4_count);
                VehiclesEquipments[vehicleItem.vehicle_id.Value] = equipment;
            }
        }

        private static void AddSlotEquipment(Dictionary<int, VehicleSlotEqipment> equipment, Sql2Cs.Variant<int> type, Sql2Cs.Variant<int> count)
        {
            equipment_entry entry;
            if (type.IsNull || !StaticDb.Instance.equipment_entry.TryGetValue(type.Value, out entry))
                return;

            equipment[type.Value] = new VehicleSlotEqipment { Count = count.GetValOrDefault(0), maxLoad = entry.pack_size.Value };
        }

        public void DebugReturn(DebugLevel level, string message)
        {
            UnityEngine.Debug.Log("Rc: " + message);
        }

        public void OnEvent(EventData eventData)
        {
        }

        public void OnOperationResponse(OperationResponse operationResponse)
        {
            m_peer.OpManager.OnOperationResponsed((EType)operationResponse.OperationCode, operationResponse.Parameters, (ReturnCode)operationResponse.ReturnCode);
        }

        public void OnStatusChanged(StatusCode statusCode)
        {
            switch (statusCode)
            {
                case StatusCode.Connect:
                    ConnectState = ERcConnectState.CONNECT;
                    m_listener.OnConnect();
                    break;
                case StatusCode.Disconnect:
                case StatusCode.TimeoutDisconnect:
                case StatusCode.DisconnectByServer:
                case StatusCode.DisconnectByServerUserLimit:
                case StatusCode.DisconnectByServerLogic:
                    ConnectState = ERcConnectState.DISCONNECT;
                    m_listener.OnDisconnect(statusCode);
                    break;
            }
        }
    }
}
