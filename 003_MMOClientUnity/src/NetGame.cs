/*
 * Central client object that receives every Photon peer callback and hands it to the current game
 * state. It keeps a cache of world items grouped by type and id, and exposes the peer's operations
 * manager and timing. The constructor starts in the Disconnected state and publishes itself as
 * Instance. Init must then be given a peer, after which OnUpdate pumps that peer each frame. Item
 * additions, removals and connection changes are reported to the IGameListener passed to the
 * constructor.
 */
using ExitGames.Client.Photon;
using MMO.Client.Unity.GameStates;
using System.Collections.Generic;
using UnityEngine;
using MMO.Client.Unity.Items;
using MMO.Common;
using MMO.Common.NetData;
using MMO.Common.Operations;
using MMO.Client.Unity.World;
using MMO.Client.Unity.Allevik;

namespace MMO.Client.Unity
{
    public class NetGame : IPhotonPeerListener
    {
        /// <summary>
        /// Set by the constructor, so the most recently constructed NetGame is the one returned.
        /// </summary>
        public static NetGame Instance { get;  set; }
        public StaticData.Data Db { get { return StaticDb.Instance; } }
        public MyItem Avatar { get { return m_avatar; } }
        public WorldData WorldData { get; private set; }

        public Dictionary<EItemType, Dictionary<string, Item>> Items
        {
            get { return m_itemCache; }
        }

        public GameState State { get { return m_state.State; } }

        public IGameListener GameListener { get { return m_listener; } }
        /// <summary>
        /// Two-level cache keyed by item type, then item id. An inner dictionary is created on the
        /// first add of its type and removed when its last item is removed.
        /// </summary>
        private readonly Dictionary<EItemType, Dictionary<string, Item>> m_itemCache = new Dictionary<EItemType, Dictionary<string, Item>>();

        public OperationsManager OpManager { get { return m_peer.OpManager; } }
        public int ServerTime { get { return m_peer.ServerTimeInMilliSeconds; } }


        private IGameListener m_listener;
        private NetSettings m_settings;

        private IGameState m_state;
        /// <summary>
        /// Assigning a state deactivates the previous one before activating the new one; the first
        /// assignment, from the constructor, finds no previous state.
        /// </summary>
        private IGameState CurrState
        {
            get { return m_state; }
            set
            {
                if (m_state != null)
                    m_state.OnDeactivate();
                m_state = value;
                m_state.OnActivate();
            }
        }
        private Peer m_peer;
        private Items.MyItem m_avatar;

        public Scene Scene { get; private set; }

        public IPoolObjectsFactory PoolObjectsFactory { get; set; }

        public int PingTime { get { return m_peer.RoundTripTime; } }

        public NetGame(IGameListener listener, NetSettings settings)
        {            
            m_listener = listener;
            m_settings = settings;
            CurrState = Disconnected.Create(this);
            WorldData = new WorldData();

            Instance = this;
        }

        public bool Init(Peer photonPeer)
        {
            m_peer = photonPeer;
            //set initial state    
            CurrState = WaitingForConnect.Create(this);

            // The state is switched before connecting because OnUpdate only services the peer
            // outside the Disconnected state. The result of Connect is returned, but the state
            // stays WaitingForConnect even when Connect fails.
            if (photonPeer.Connect(m_settings.DeterminatedServerAddress, m_settings.ApplicationName))
                    return true;

            return false;
        }

        public void OnGameEnd(GameEnd data)
        {
            // Avatar.Id is read here, so OnEnterToWorld must already have created the avatar.
            MMO.Client.Unity.Allevik.Rc.Instance.OnGameEnd(data, Avatar.Id);

            Scene.RulesImpl.OnGameEnd(data);
        }

        public bool TryGetItem(EItemType itemType, string itemid, out Item item)
        {
            Dictionary<string, Item> itemsDict;

            if (m_itemCache.TryGetValue(itemType, out itemsDict))
            {
                return itemsDict.TryGetValue(itemid, out item);
            }
            else
            {
                item = null;
                return false;
            }
        }

        public bool TryGetItems( EItemType itemType , out Dictionary<string, Item> items)
        {
            items = null;
            // items is null whenever false is returned.
            if (m_itemCache.TryGetValue(itemType, out items))
            {
                return true;
            }
            else
                return false;
        }

        public void OnEnterToWorld(string itemId, Vector3 vPos)
        {
            // The avatar gets its interest area, position and initial properties before it is
            // cached and announced, so listeners receive a prepared item.
            m_avatar = new Items.MyItem(itemId, EItemType.Avatar, this);
            m_avatar.AddVisibleInterestArea(0);
            m_avatar.Teleport(vPos, 0.0f);

            m_avatar.GetInitialProperties();
            AddItem(m_avatar);

            GameListener.OnSpawnLocalPlayer( this,m_avatar, "", vPos );
        }

        public void AddItem(Item item)
        {
            Dictionary<string, Item> itemsDict;

            if (!this.Items.TryGetValue(item.Type, out itemsDict))
            {
                itemsDict = new Dictionary<string, Item>();
                this.Items.Add(item.Type, itemsDict);
            }

            // Dictionary.Add throws if an item with the same id is already cached under this type.
            itemsDict.Add(item.Id, item);
            m_listener.OnItemAdded( this, item );
            
        }

        public bool RemoveItem(Item item)
        {
            Dictionary<string, Item> itemsDict;

            if (m_itemCache.TryGetValue(item.Type, out itemsDict))
            {
                if (itemsDict.Remove(item.Id))
                {
                    // Dropping the empty inner dictionary keeps TryGetItems returning false for
                    // types with no items left.
                    if (itemsDict.Count == 0)
                    {
                        m_itemCache.Remove(item.Type);
                    }

                    // The item is destroyed and announced only when it was actually cached;
                    // otherwise false is returned and nothing is destroyed.
                    item.Destroy();
                    m_listener.OnItemRemoved( this, item );
                    return true;
                }
            }
            return false;
        }

        public void SetActiveScene(Scene scene)
        {
            Scene = scene;
        }

        public bool RequestOperation(EType eType, IOperationHandler handler, System.Action<IOperationHandler, EOpRet> finishCallback, bool bReliable = false)
        {
            // Before Init there is no peer, so every request fails without logging.
            if (m_peer == null)
                return false;

            var bRet = m_peer.OpManager.RequestOperation(eType, handler, finishCallback, bReliable);

            if (!bRet)
                m_listener.LogDebug( this,"Invalid operation request! " + eType);
            return bRet;
        }

        public void EnterToWorld()
        {
            Operations.EnterToWorld.SendRequest(this, Rc.Instance.AccountId, Rc.Instance.AccountType, Rc.Instance.Token, null);
        }

        public void OnUpdate()
        {
            // Service lets Photon send queued data and dispatch the callbacks below on this
            // thread, before the state's own update runs.
            if (State != GameStates.GameState.Disconnected)
            {
                m_peer.Service();
                CurrState.OnUpdate();
            }
        }

        
        //STATE_CHANGED_EVENT HANDLERS
        public void SetConnected()
        {
            CurrState = Connected.Create(this);
            m_listener.OnConnect(this);

            GameListener.LogDebug(this, "Logining...");
        }

        public void SetDisconnected( StatusCode statusCode)
        {
            // The peer is disconnected and the state changed before the listener is notified. The
            // final Service call is needed because OnUpdate stops servicing once the state is
            // Disconnected.
            m_peer.Disconnect();
            GameListener.LogDebug( this, "Disconnected" );
            CurrState = Disconnected.Create( this );
            m_listener.OnDisconnect( this, statusCode );
            m_peer.Service();
        }
        //###########################


        //implementation of IPhotonPeerListener
        public void DebugReturn(DebugLevel level, string message)
        {
            // Photon debug output is forwarded only when the listener enables debug logging.
            if (m_listener.IsDebugLogEnabled)
            {
                m_listener.LogDebug(this, message);
            }
        }

        public void OnEvent(EventData eventData)
        {
            // Each peer callback is handled by the current state; a false return means that state
            // did not expect it, and the callback is only logged as an error.
            if (!CurrState.OnEventReceive(eventData))
                m_listener.LogError(this, "Unexpected event! State:" + CurrState.State.ToString() + " EVENT:" + eventData.ToString());

        }

        public void OnOperationResponse(OperationResponse operationResponse)
        {
            if (!CurrState.OnOperationResponse(operationResponse))
                m_listener.LogError(this, "Unexpected OperationResponse! State:" + CurrState.State.ToString() + " OP:" + operationResponse.ToString());

        }

        public void OnStatusChanged(StatusCode statusCode)
        {
            if (!CurrState.OnStatusChanged(statusCode))
                m_listener.LogError(this, "Unexpected StatusChanged! State:" + CurrState.State.ToString() + " STATUS:" + statusCode.ToString());

        }
    }//class
}
