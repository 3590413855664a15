/*
 * Runs one battle on the client. Init builds a NetGame over a UDP peer, and Update services it
 * every frame. NetGame calls back through the IGameListener members here. Those callbacks create a
 * scene view for each network item through the Factory and keep item-to-view pairs in m_views, so
 * that removal can find and destroy the right object. They also pass connection, death, ammo, kill
 * and end-of-battle news to whichever UI delegates are set. EndGame disconnects and drops the
 * NetGame, so OnLoadingWorldComplite needs a fresh Init first, since it calls into NetGame
 * directly.
 */
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using LevelObjects;
using MMO.Client.Unity;
using MMO.Client.Unity.World.Objects;
using MMO.Client.Unity.World.Rules;
using MMO.Common;
using Rules;
using UnityEngine;

namespace Core
{
    /// <summary>
    /// The battle: kept across scenes, it owns the game server connection (NetGame), services it
    /// every frame, makes the views of the network items and tells the battle UI what happens.
    /// </summary>
    public class Game : MonoBehaviour, IGameListener
    {
        /// <summary>
        /// Backing field of Instance, also set from Awake through SingletonUtils.
        /// </summary>
        private static Game s_game;

        public static Game Instance
        {
            get
            {
                // Lazy lookup: first a Game already in the scene is searched for, and only if none
                // exists is a new GameObject named Game created with this component, so Instance
                // does not return null.
                if (s_game == null)
                {
                    s_game = FindObjectOfType(typeof(Game)) as Game;
                    if (s_game == null)
                        s_game = new GameObject("Game").AddComponent<Game>();
                }
                return s_game;
            }
        }

        /// <summary>
        /// Raised with true when the game server connects and with false on any disconnect, so a
        /// failed attempt and a later drop both arrive through this one delegate.
        /// </summary>
        public Action<bool> OnConnectingResult;
        /// <summary>
        /// Raised for the local avatar from OnSpawnLocalPlayer and for each foreign avatar from
        /// OnItemAdded, with the network item; drops do not raise it.
        /// </summary>
        public Action<Item> OnConnectPlayer;
        public Action OnLocalPlayerDeath;
        public Action OnLocalPlayerEmptyAmmo;
        public Action OnLocalPlayerEmptyAmmoFinal;
        /// <summary>
        /// Winner team and per-player results, passed on unchanged from OnGameEnd.
        /// </summary>
        public Action<int, List<PlayerInfo>> OnGameEndResult;
        /// <summary>
        /// Receives the killer's and the target's names from ShowKillInfo.
        /// </summary>
        public Action<string, string> GameRules_OnKill;
        public Action<int> OnChangeControlsMode;
        public Action OnAdvGiftAvaliable;

        /// <summary>
        /// Network item to its scene view. It is filled by OnSpawnLocalPlayer and OnItemAdded and
        /// emptied by OnItemRemoved, Init and EndGame. Items that never got a view are never
        /// entered, so their removal does nothing.
        /// </summary>
        private readonly Dictionary<Item, ItemView> m_views = new Dictionary<Item, ItemView>();

        /// <summary>
        /// Null before Init and after EndGame; Update checks for that.
        /// </summary>
        public NetGame NetGame { get; private set; }

        public GameRules Rules { get; set; }

        /// <summary>
        /// The golds total that an ad reward brings; RewardDlg shows and applies it.
        /// </summary>
        public int Gift { get; set; }

        public Vector3 LocalPlayerPos
        {
            get
            {
                // Falls back to the origin while there are no rules or no local player yet.
                if (Rules != null && Rules.LocalPlayer != null)
                    return Rules.LocalPlayer.transform.position;
                return Vector3.zero;
            }
        }

        void Awake()
        {
            SingletonUtils.SetupSingleton(ref s_game, this);
        }

        void Update()
        {
            // Drives the network loop from the frame, so callbacks below run on the main thread
            // inside Update.
            if (NetGame != null)
                NetGame.OnUpdate();
        }

        /// <summary>
        /// Connects to the game server named by the settings; OnConnectingResult tells the result.
        /// </summary>
        public void Init(GameSettings settings)
        {
            // Views left from an earlier battle are forgotten before the new connection starts.
            m_views.Clear();
            NetGame = new NetGame(this, settings);
            NetGame.PoolObjectsFactory = Factory.Instance;
            // The peer is made over UDP and handed to NetGame; the outcome comes back through
            // OnConnect or OnDisconnect, which both raise OnConnectingResult.
            Peer peer = new Peer(NetGame, ConnectionProtocol.Udp, false);
            NetGame.Init(peer);
        }

        /// <summary>
        /// Leaves the battle: the game server connection is closed.
        /// </summary>
        public void EndGame()
        {
            // Only a connection that is not already disconnected is closed; either way the NetGame
            // is dropped afterwards.
            if (NetGame != null && NetGame.State != MMO.Client.Unity.GameStates.GameState.Disconnected)
                NetGame.SetDisconnected(StatusCode.Disconnect);
            NetGame = null;
            m_views.Clear();
        }

        public void OnLoadingWorldComplite()
        {
            // Called after the world has loaded; asks NetGame to enter the world.
            NetGame.EnterToWorld();
        }

        public void OnDeathLocalPlayer()
        {
            if (OnLocalPlayerDeath != null)
                OnLocalPlayerDeath();
        }

        public void OnEmptyAmmoLocalPlayer()
        {
            if (OnLocalPlayerEmptyAmmo != null)
                OnLocalPlayerEmptyAmmo();
        }

        public void OnEmptyAmmoFinalLocalPlayer()
        {
            if (OnLocalPlayerEmptyAmmoFinal != null)
                OnLocalPlayerEmptyAmmoFinal();
        }

        /// <summary>
        /// Names of computer players are text keys; a player's own name is shown as it is.
        /// </summary>
        public string LocalizeString(string str, bool bIsAi = false)
        {
            // For computer players str is a key into the localized text; a null player name
            // becomes the empty string.
            if (bIsAi)
                return UI.LocalizedText.GetText(str);
            return str ?? string.Empty;
        }

        /// <summary>
        /// The name of the level that the xp reaches, from the levelup table.
        /// </summary>
        public string Xp2LevelName(int xp)
        {
            StaticData.levelup row;
            // Xp2Level returns the highest level id reached, and that id is the key of the levelup
            // row; with no such row, for example level 0, the name is empty.
            if (StaticDb.Instance.levelup.TryGetValue(MMO.Client.Unity.Allevik.Rc.Xp2Level(xp), out row))
                return row.name.Value;
            return string.Empty;
        }

        // IGameListener

        public bool IsDebugLogEnabled
        {
            // Debug logging is on only when running in the editor.
            get { return Application.isEditor; }
        }

        public void LogDebug(NetGame game, string message)
        {
            Debug.Log(message);
        }

        public void LogError(NetGame game, string message)
        {
            Debug.LogError(message);
        }

        public void OnConnect(NetGame game)
        {
            if (OnConnectingResult != null)
                OnConnectingResult(true);
        }

        public void OnDisconnect(NetGame game, StatusCode returnCode)
        {
            if (OnConnectingResult != null)
                OnConnectingResult(false);
        }

        public void OnSpawnLocalPlayer(NetGame game, Item item, string strPrefabName, Vector3 pos)
        {
            Transform t = Factory.Instance.InstanceObject("Player", pos);
            Player player = t.GetComponent<Player>();
            // Stored in m_views before AttachTo, so OnItemRemoved can later destroy this view like
            // any other.
            m_views[item] = player;
            player.AttachTo(item);
            if (OnConnectPlayer != null)
                OnConnectPlayer(item);
        }

        /// <summary>
        /// Makes the view of another player's tank or of a drop; the local avatar gets its view in
        /// OnSpawnLocalPlayer.
        /// </summary>
        public void OnItemAdded(NetGame game, Item item)
        {
            // The local avatar gets its view in OnSpawnLocalPlayer, so it is skipped here to avoid
            // a second view.
            if (item.IsMine)
                return;

            ItemView view = null;
            // Only avatars and drops get views; any other item type leaves view null and is not
            // tracked.
            switch (item.Type)
            {
                case EItemType.Avatar:
                    view = Factory.Instance.InstanceObject("ForeignPlayer", item.Position).GetComponent<ForeignPlayer>();
                    if (OnConnectPlayer != null)
                        OnConnectPlayer(item);
                    break;
                case EItemType.Drop:
                    // The prefab is chosen by the drop's m_dropType; the cast requires every
                    // Drop-typed item to be an Items.Drop.
                    view = Factory.Instance.InstanceDrop(((MMO.Client.Unity.Items.Drop)item).m_dropType, item.Position).GetComponent<DropView>();
                    break;
            }

            if (view != null)
            {
                m_views[item] = view;
                view.AttachTo(item);
            }
        }

        public void OnItemRemoved(NetGame game, Item item)
        {
            ItemView view;
            // Items without a view are ignored.
            if (!m_views.TryGetValue(item, out view))
                return;
            m_views.Remove(item);
            // The map entry is removed first; the object is destroyed after the view's own
            // DestroyDelay.
            if (view != null)
                EntryPoint.AppEntry.DestroyGameObject(view.gameObject, view.DestroyDelay);
        }

        public void OnSceneObjectAdded(SceneObjectWrapper so)
        {
        }

        public void ShowKillInfo(NetGame game, string killer, string target, bool killerIsAi, bool targetIsAi)
        {
            if (GameRules_OnKill != null)
                GameRules_OnKill(killer, target);
        }

        public void OnGameEnd(int iWinnerTeam, List<PlayerInfo> arPlayersInfo)
        {
            if (OnGameEndResult != null)
                OnGameEndResult(iWinnerTeam, arPlayersInfo);
        }
    }
}
