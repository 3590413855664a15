/*
 * Holds the lobby server connection and the account state it feeds. Init registers every operation
 * with the peer's OpManager and then connects. Update services the peer each frame, and the peer
 * then calls back into OnStatusChanged, OnOperationResponse and OnEvent. Operation results reach
 * handlers such as OnLogin and OnDailyBonus, which overwrite the cached account fields. Server
 * events are turned into typed handlers by IEventDataDb.Instance and run at once. The constructor
 * sets Instance to itself, so static callers see the Rc built last.
 */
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
    /// the operations sent through it, and what the server tells of the account. The members of
    /// each part of the lobby (hangar, upgrades, shop, social, battle) stand in a file of their own.
    /// </summary>
    public partial class Rc : IPhotonPeerListener, IEventDataDb
    {
        /// <summary>
        /// Returns true with a replacement in resultGuid when the handler has a guid of its own for
        /// currentGuid; false keeps the stored one.
        /// </summary>
        public delegate bool GetGuidHandler(string currentGuid, out string resultGuid);

        public static Rc Instance { get; private set; }

        /// <summary>
        /// Receives connect, disconnect and login notifications.
        /// </summary>
        private readonly IRcListener m_listener;
        /// <summary>
        /// Null until Init; Update does nothing and RequestOperation returns false while it is
        /// null.
        /// </summary>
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
        public string UserName { get; set; }
        public int Golds { get; set; }
        public int Money { get; set; }
        private int m_xp;

        public int Xp
        {
            get { return m_xp; }
            set
            {
                var old = m_xp;
                m_xp = value;
                // Listeners hear only real changes, with old and new values; setting the same xp
                // raises nothing.
                if (old != value && OnXpChanges != null)
                    OnXpChanges(old, value);
            }
        }
        public DateTime VipExpires { get; set; }

        public int Level
        {
            get { return Xp2Level(Xp); }
        }

        /// <summary>
        /// The highest level whose levelup xp the given xp reaches.
        /// </summary>
        public static int Xp2Level(int xp)
        {
            // Scans every levelup row instead of relying on their order. For example, rows with id
            // 1 at 0 xp, id 2 at 100 and id 3 at 250 give level 2 for 180 xp. An xp below every
            // threshold gives 0.
            int level = 0;
            foreach (var levelup in StaticDb.Instance.levelup.Values)
            {
                if (xp >= levelup.xp.Value && levelup.id.Value > level)
                    level = levelup.id.Value;
            }
            return level;
        }

        private string m_guid;
        private GetGuidHandler m_getGuidHandler;
        private Action<string> m_setGuidHandler;

        /// <summary>
        /// The account's guid on the server; the handlers, where set, keep it apart per host.
        /// </summary>
        public string Guid
        {
            get
            {
                string guid;
                // The get handler, where set, can replace the stored guid; otherwise the stored
                // one is returned.
                if (m_getGuidHandler != null && m_getGuidHandler(m_guid, out guid))
                    return guid;
                return m_guid;
            }
            set
            {
                // The local copy is stored first, then the set handler, if any, receives the new
                // value.
                m_guid = value;
                if (m_setGuidHandler != null)
                    m_setGuidHandler(value);
            }
        }

        public void SetupGetGuidHandler(GetGuidHandler handler)
        {
            m_getGuidHandler = handler;
        }

        public void SetupSetGuidHandler(Action<string> handler)
        {
            m_setGuidHandler = handler;
        }

        public List<DailyBonus> Bonuses { get; private set; }
        public List<Gift> Gifts { get; private set; }
        public int LastPickedGift { get; private set; }
        public DateTime AvaliablePickupGiftTime { get; private set; }

        /// <summary>
        /// The account's items; each carries a vehicle id and four equipment slot types and counts.
        /// </summary>
        public List<item> Items = new List<item>();
        /// <summary>
        /// The vehicle in each of the account's vehicle slots; a negative id is an empty slot.
        /// </summary>
        public List<int> VehicleSlots = new List<int>();
        /// <summary>
        /// Per vehicle id, the equipment it carries: equipment id to count and full load.
        /// </summary>
        public Dictionary<int, Dictionary<int, VehicleSlotEqipment>> VehiclesEquipments = new Dictionary<int, Dictionary<int, VehicleSlotEqipment>>();

        public UpgradeManager UpgradeManager { get; private set; }
        public ActiveUpgrade ActiveUpgrade { get; set; }
        /// <summary>
        /// The vehicle id and the upgrade type of the last upgrade finished.
        /// </summary>
        public int[] LastUpgradeInfo { get; set; }
        public event Action OnFihishUpgrade;

        public Action<item> OnItemHasBeenBought;
        public event Action OnSlotChanged;

        /// <summary>
        /// All operations, including those of each lobby section, are registered with the OpManager
        /// before the connection is opened.
        /// </summary>
        public bool Init(Peer peer)
        {
            m_peer = peer;
            m_peer.OpManager.Register(new Operations.Login());
            m_peer.OpManager.Register(new Operations.Cl2Rc_GetDailyBonus());
            m_peer.OpManager.Register(new Operations.TryBuyVehicle());
            m_peer.OpManager.Register(new Operations.Cl2Rc_TryAddFriend());
            m_peer.OpManager.Register(new Operations.Cl2Rc_GetServerVariables());
            m_peer.OpManager.Register(new Operations.Cl2Rc_TryEndUpgrade());
            m_peer.OpManager.Register(new Operations.Cl2Rc_TryToRefreshEquipments());
            m_peer.OpManager.Register(new Operations.Cl2Rc_TryToRefreshItems());
            RegisterHangarOperations(m_peer.OpManager);
            RegisterUpgradeOperations(m_peer.OpManager);
            RegisterShopOperations(m_peer.OpManager);
            RegisterSocialOperations(m_peer.OpManager);
            RegisterBattleOperations(m_peer.OpManager);

            // WAITING_FOR_CONNECT lasts until OnStatusChanged reports Connect or a disconnect; a
            // Connect call that fails at once sets DISCONNECT and returns false.
            ConnectState = ERcConnectState.WAITING_FOR_CONNECT;
            if (m_peer.Connect(NetSettings.DeterminatedServerAddress, NetSettings.ApplicationName))
                return true;

            ConnectState = ERcConnectState.DISCONNECT;
            return false;
        }

        /// <summary>
        /// Runs each frame: hands what the server sent to the listeners.
        /// </summary>
        public void Update()
        {
            if (m_peer == null)
                return;

            // Service sends queued operations and dispatches incoming callbacks, so listener and
            // event handlers run inside this call; the upgrade manager is updated afterwards.
            m_peer.Service();
            UpgradeManager.Update();
        }

        public bool RequestOperation(EType eType, IOperationHandler handler, Action<IOperationHandler, EOpRet> finishCallback, bool bReliable = false)
        {
            if (m_peer == null)
                return false;

            // The OpManager decides the result; finishCallback receives the handler and its return
            // code.
            return m_peer.OpManager.RequestOperation(eType, handler, finishCallback, bReliable);
        }

        public void OnLogin(Login.Response response)
        {
            AccountId = response.m_accountId;
            AccountType = response.m_accountType;
            Token = response.m_token;
            // Goes through the Guid setter, so the set handler sees the login guid.
            Guid = response.m_guid;
            UserName = response.m_name;
            // Goes through the Xp setter, so OnXpChanges fires when the login xp differs from the
            // previous value.
            Xp = response.m_xp;
            Golds = response.m_golds;
            Money = response.m_money;
            // The server sends the remaining VIP seconds; they become an absolute UTC time on
            // arrival, for example 3600 gives one hour from now.
            VipExpires = DateTime.UtcNow.AddSeconds(response.m_vipSeconds);
            // Upgrades start only after the account fields are set, and the listener is told last,
            // with id and token.
            UpgradeManager.Init();
            m_listener.OnLogining(AccountId, Token);
        }

        public void OnDailyBonus(Cl2Rc_GetDailyBonus.Response response)
        {
            // Both lists are rebuilt from parallel arrays: bonus i pairs m_bonusGiftIds[i] with
            // m_bonusCounts[i], and gift i takes its id, type, name and description from index i
            // of each gift array.
            Bonuses = new List<DailyBonus>();
            for (int i = 0; i < response.m_bonusGiftIds.Length; ++i)
                Bonuses.Add(new DailyBonus { gift_id = response.m_bonusGiftIds[i], count = response.m_bonusCounts[i] });
            Gifts = new List<Gift>();
            for (int i = 0; i < response.m_giftIds.Length; ++i)
                Gifts.Add(new Gift { id = response.m_giftIds[i], type = response.m_giftTypes[i], name = response.m_giftNames[i], description = response.m_giftDescriptions[i] });
            LastPickedGift = response.m_lastPickedGift;
            // Relative seconds become an absolute UTC time, as for VipExpires.
            AvaliablePickupGiftTime = DateTime.UtcNow.AddSeconds(response.m_secondsToPickup);
        }

        /// <summary>
        /// The battle's rewards for the account's avatar; the battles ended are counted ("BattleEnded").
        /// </summary>
        public void OnGameEnd(GameEnd data, string avatarId)
        {
            // GetInt returns 0 when the key is absent, so the first finished battle stores 1.
            UnityEngine.PlayerPrefs.SetInt("BattleEnded", UnityEngine.PlayerPrefs.GetInt("BattleEnded") + 1);
            int value;
            // An avatar absent from a reward map gains nothing of that kind; Xp goes through its
            // setter, so OnXpChanges fires.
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

            // Takes the first slot holding a negative id; with every slot filled the item is kept
            // but not placed. Example: slots [3, -1, -1] become [3, 7, -1] for vehicle 7.
            int slot = VehicleSlots.FindIndex(vehicleId => vehicleId < 0);
            if (slot >= 0)
                VehicleSlots[slot] = newItem.vehicle_id.Value;
        }

        /// <summary>
        /// Tells the listeners of the vehicle slots (lists, collection entries) that they changed.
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
            // Rebuilt from scratch, so vehicles no longer in Items drop out, and a later item with
            // the same vehicle id overwrites an earlier one.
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
            // Empty slots (null type) and types with no equipment entry are skipped; a null count
            // becomes 0, and maxLoad is the entry's pack size.
            if (type.IsNull || !StaticDb.Instance.equipment_entry.TryGetValue(type.Value, out entry))
                return;

            equipment[type.Value] = new VehicleSlotEqipment { Count = count.GetValOrDefault(0), maxLoad = entry.pack_size.Value };
        }

        public void DebugReturn(DebugLevel level, string message)
        {
            UnityEngine.Debug.Log("Rc: " + message);
        }

        /// <summary>
        /// The events that the lobby server sends; each goes to the part of the account it tells of.
        /// </summary>
        IEventHandler IEventDataDb.Instance(EDataType type)
        {
            // Each known event type gets a handler bound to its On method; unknown types return
            // null, and OnEvent then ignores the event.
            switch (type)
            {
                case EDataType.Rc2Cl_AddFriendRequest:
                    return new MMO.Common.NetData.EventHandler<Rc2Cl_AddFriendRequest>(data => OnRc2Cl_AddFriendRequest(data));
                case EDataType.Rc2Cl_ChangeFriendState:
                    return new MMO.Common.NetData.EventHandler<Rc2Cl_ChangeFriendState>(data => OnRc2Cl_ChangeFriendState(data));
                case EDataType.Rc2Cl_ChangeGroupState:
                    return new MMO.Common.NetData.EventHandler<Rc2Cl_ChangeGroupState>(data => OnRc2Cl_ChangeGroupState(data));
                case EDataType.Rc2Cl_ChangeItemUpgrade:
                    return new MMO.Common.NetData.EventHandler<Rc2Cl_ChangeItemUpgrade>(data => OnRc2Cl_ChangeItemUpgrade(data));
                case EDataType.Rc2Cl_ChatMessage:
                    return new MMO.Common.NetData.EventHandler<Rc2Cl_ChatMessage>(data => OnRc2Cl_ChatMessage(data));
                case EDataType.Rc2Cl_GroupRequest:
                    return new MMO.Common.NetData.EventHandler<Rc2Cl_GroupRequest>(data => OnRc2Cl_GroupRequest(data));
                case EDataType.Rc2Cl_JoinGame:
                    return new MMO.Common.NetData.EventHandler<Rc2Cl_JoinGame>(data => OnRc2Cl_JoinGame(data));
                case EDataType.Rc2Cl_StartSale:
                    return new MMO.Common.NetData.EventHandler<Rc2Cl_StartSale>(data => OnRc2Cl_StartSale(data));
                case EDataType.Rc2Cl_TaskUpdate:
                    return new MMO.Common.NetData.EventHandler<Rc2Cl_TaskUpdate>(data => OnRc2Cl_TaskUpdate(data));
            }
            return null;
        }

        partial void RegisterHangarOperations(OperationsManager opManager);
        partial void RegisterUpgradeOperations(OperationsManager opManager);
        partial void RegisterShopOperations(OperationsManager opManager);
        partial void RegisterSocialOperations(OperationsManager opManager);
        partial void RegisterBattleOperations(OperationsManager opManager);

        partial void OnRc2Cl_AddFriendRequest(Rc2Cl_AddFriendRequest data);
        partial void OnRc2Cl_ChangeFriendState(Rc2Cl_ChangeFriendState data);
        partial void OnRc2Cl_ChangeGroupState(Rc2Cl_ChangeGroupState data);
        partial void OnRc2Cl_ChangeItemUpgrade(Rc2Cl_ChangeItemUpgrade data);
        partial void OnRc2Cl_ChatMessage(Rc2Cl_ChatMessage data);
        partial void OnRc2Cl_GroupRequest(Rc2Cl_GroupRequest data);
        partial void OnRc2Cl_JoinGame(Rc2Cl_JoinGame data);
        partial void OnRc2Cl_StartSale(Rc2Cl_StartSale data);
        partial void OnRc2Cl_TaskUpdate(Rc2Cl_TaskUpdate data);

        public void OnEvent(EventData eventData)
        {
            // ReadData is given this object as the IEventDataDb, so the handler comes from the
            // switch in Instance.
            var handler = MMO.Common.NetData.Data.ReadData(this, eventData.Parameters);
            if (handler != null)
                handler.Exec();
        }

        public void OnOperationResponse(OperationResponse operationResponse)
        {
            // The raw codes are cast to the shared operation and return-code enums and passed,
            // with the parameters, to the OpManager.
            m_peer.OpManager.OnOperationResponsed((EType)operationResponse.OperationCode, operationResponse.Parameters, (ReturnCode)operationResponse.ReturnCode);
        }

        public void OnStatusChanged(StatusCode statusCode)
        {
            // Any other status code leaves ConnectState unchanged and is not passed on.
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
