/*
 * Drives the hangar screen: starting battles alone or as a group, toggling group readiness, buy,
 * shop, options and reward dialogs, account migration, rewarded ads and the XP bar. Start
 * subscribes handlers to events on Allevik.RcClient.Instance.Rc and Core.Game, sends the first
 * server requests, launches the migration coroutine and frees unused assets, and OnDestroy removes
 * the same handlers. Pressing start runs an equipment check that either goes straight to
 * playAction or opens a dialog that is handed that same action. A group start is sent as
 * eSTART_LOBBY, and the Lobby scene loads when a group state change carrying that command comes
 * back through OnChangeGroupState.
 */
using System;
using System.Collections.Generic;
using Core;
using GoogleAnalytics;
using MMO.Client.Unity;
using MMO.Client.Unity.Operations;
using MMO.Client.Unity.Allevik;
using MMO.Common.NetData;
using MMO.Common.Operations;
using TrueApi;
using UI;
using UI.Hangar.Warehouse;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Utils;
using Cl2Rc_GroupAction = MMO.Client.Unity.Operations.Cl2Rc_GroupAction;
using Cl2Rc_StartRevardedAds = MMO.Client.Unity.Operations.Cl2Rc_StartRevardedAds;
using Cl2Rc_TryMigrate = MMO.Client.Unity.Operations.Cl2Rc_TryMigrate;
using Cl2Rc_TryToRefreshEquipments = MMO.Client.Unity.Operations.Cl2Rc_TryToRefreshEquipments;
using Cl2Rc_TryToRefreshItems = MMO.Client.Unity.Operations.Cl2Rc_TryToRefreshItems;

namespace UI
{
    public class SelectCharacterScreen : MonoBehaviour
    {
        /// <summary>
        /// Limit for the stored BattleCount value. Stored values 0 to 4 are incremented on each
        /// start press, and a stored 5 is reset to 0.
        /// </summary>
        private const int c_battleCount = 5;
        
        public Text m_playerName;
        public Text m_levelName;
        public Image m_xpFill;
        public RewardDlg m_rewardDlg;
        public Transform m_optionsDlgPref;
        public BuyCoinsDlg m_buyGoldsDlgPref;
        public Transform m_header;
        public MigrateWindow m_migrateWindowPrefab;

        public Camera m_hangarCamera;
        public Canvas m_ui;

        /// <summary>
        /// Set when the options dialog is instantiated. Update clears it once that instance has
        /// been destroyed, which Unity reports as m_optionsDlg == null.
        /// </summary>
        private bool m_bShowOptions;
        private Transform m_optionsDlg;

        IAP m_inapp;

        public Transform m_shop;
        private BuyCoinsDlg m_buyGoldsDlg;

        public ShowAdsBtn m_showAds;
        public OrbitController m_orbitController;
        public WarehouseNeedToBuyEquipment m_warehouseNeedToBuyEquipmentPrefab;

        /// <summary>
        /// Handle of the CallCheck loop started in OnEnable. It is kept so that OnDisable can stop
        /// exactly that coroutine and a later OnEnable can start a fresh one.
        /// </summary>
        private Coroutine m_callCheckRoutine;

        [Serializable]
        public struct SimpleSecureData
        {
            public int omg;
            public string hallo;
        }

        /// <summary>
        /// Vehicle id used by OnChangeGroupState for its analytics event. Nothing in this class
        /// assigns it; OnPressStartBtn reads HangarController.CurrentVehicleId instead.
        /// </summary>
        public int SelectedVehicle 
        { 
            get { return m_iSelectedVehicleId; } 
            set { m_iSelectedVehicleId = value; } 
        }

        /// <summary>
        /// Camera settings that OnOpenRewardDlg captures under the keys far, view, position and
        /// rotation, boxed in a Hashtable. OnCloseRewardDlg unboxes them with casts that must match
        /// these stored types.
        /// </summary>
        private System.Collections.Hashtable m_savedCameraStates;
        private int m_iSelectedVehicleId;

        public void OnCloseBuyTankDlg()
        {
            m_rewardDlg.gameObject.SetActive(false);
        }
        /// <summary>
        /// Creates a new options dialog on every call. It is parented with worldPositionStays false
        /// so that it lays out inside this screen.
        /// </summary>
        public void OnShowOptionsDlg()
        {
            m_optionsDlg = Instantiate(m_optionsDlgPref);
            m_optionsDlg.SetParent(transform, false);
            m_bShowOptions = true;
        }

        public void OnOpenRewardDlg()
        {
            // Saves the hangar camera's clip plane, field of view and pose so that
            // OnCloseRewardDlg can restore them. If OnCloseRewardDlg runs before this, the table
            // is still null and the restore fails.
            m_savedCameraStates = new System.Collections.Hashtable
                                      {
                                          {"far", m_hangarCamera.farClipPlane}, 
                                          {"view", m_hangarCamera.fieldOfView},
                                          {"position", m_hangarCamera.transform.position},
                                          {"rotation", m_hangarCamera.transform.rotation},
                                      };
            // Moves the camera to a fixed view: 60 degree field of view, far plane 30, at (-100,
            // 0, 0) with identity rotation. The canvas is then rendered through this camera in
            // ScreenSpaceCamera mode.
            m_hangarCamera.fieldOfView = 60f;
            m_hangarCamera.farClipPlane = 30f;
            m_hangarCamera.transform.position = new Vector3(-100f, 0f, 0f);
            m_hangarCamera.transform.rotation = Quaternion.identity;
            m_ui.renderMode = RenderMode.ScreenSpaceCamera;
            m_ui.worldCamera = m_hangarCamera;

            m_rewardDlg.gameObject.SetActive(true);
            // Orbit control is stopped and disabled while the dialog is open, and OnCloseRewardDlg
            // only re-enables it.
            m_orbitController.Stop();
            m_orbitController.enabled = false;
        }

        public void OnCloseRewardDlg()
        {
            // The casts unbox the values stored by OnOpenRewardDlg. The canvas then goes back to
            // ScreenSpaceOverlay, where its worldCamera is not used.
            m_hangarCamera.fieldOfView = (float)m_savedCameraStates["view"];
            m_hangarCamera.farClipPlane = (float)m_savedCameraStates["far"];
            m_hangarCamera.transform.position = (Vector3)m_savedCameraStates["position"];
            m_hangarCamera.transform.rotation = (Quaternion)m_savedCameraStates["rotation"];
            m_ui.renderMode = RenderMode.ScreenSpaceOverlay;

            m_rewardDlg.gameObject.SetActive(false);
            m_orbitController.enabled = true;
        }

        public void OnOpenBuyTankDlg()
        {
            m_rewardDlg.gameObject.SetActive(false);
        }

        /// <summary>
        /// Toggles the local player's ready flag in the group. It finds the member whose accountId
        /// matches Rc.AccountId and sends eNOT_READY if that member is ready, or eREADY otherwise.
        /// Outside a group nothing happens.
        /// </summary>
        public void OnPressStartReady()
        {
            if (Allevik.RcClient.Instance.Rc.Group != null)
            {
                Lobby.SelectedVehicle = HangarController.CurrentVehicleId;
                foreach (MMO.Client.Unity.Allevik.Group.MemberInfo info in Allevik.RcClient.Instance.Rc.Group.Members)
                {
                    if (info == null)
                        continue;
                    if (info.accountId != Allevik.RcClient.Instance.Rc.AccountId)
                        continue;
                    if (info.ready)
                    {
                        Cl2Rc_GroupAction.SendRequest(
                            Allevik.RcClient.Instance.Rc, MMO.Common.Operations.EGroupAction.eNOT_READY, null);
                    }
                    else
                    {
                        Cl2Rc_GroupAction.SendRequest(
                            Allevik.RcClient.Instance.Rc, MMO.Common.Operations.EGroupAction.eREADY, null);
                    }
                }
            }
        }
        /// <summary>
        /// Reacts only to the eSTART_LOBBY command by logging an analytics hit with the selected
        /// vehicle's name and loading the Lobby scene. Any other state byte is ignored.
        /// </summary>
        public void OnChangeGroupState(Rc2Cl_ChangeGroupState data)
        {
            if (data.m_state == (byte)EGroupStateCommand.eSTART_LOBBY)
            {
                Client.SendEventHit("StartLobby", StaticDb.Instance.vehicle[SelectedVehicle].name.Value, StaticDb.Instance.vehicle[SelectedVehicle].name.Value);
                UIManager.Instance().LoadScene("Lobby");
            }
        }

        public void OnPressStartBtn()
        {
            Lobby.SelectedVehicle = HangarController.CurrentVehicleId;
            // Runs once equipment is confirmed, and does nothing if the current vehicle is not
            // equipped. Solo players go straight to the Lobby scene. In a group it continues only
            // when the local account is members[0], and sends the start request only when every
            // non-null member, that one included, is ready.
            Action playAction = () =>
            {
                if (Allevik.RcClient.Instance.Rc.HasVehicleEquiped(HangarController.CurrentVehicleId))
                {
                    if (Allevik.RcClient.Instance.Rc.Group == null)
                    {
                        Client.SendEventHit("StartLobby", StaticDb.Instance.vehicle[HangarController.CurrentVehicleId].name.Value, StaticDb.Instance.vehicle[HangarController.CurrentVehicleId].name.Value);
                        UIManager.Instance().LoadScene("Lobby");
                    }
                    else
                    {
                        bool bIamLeader = false;
                        var members = Allevik.RcClient.Instance.Rc.Group.Members;

                        if (members[0].accountId == Allevik.RcClient.Instance.Rc.AccountId)
                        {
                            bIamLeader = true;
                        }

                        if (bIamLeader == false)
                            return;
                        
                        // Counts the non-null members, and the count goes into the StartLobbyGroup
                        // analytics event.
                        int iGroupVehicleCount = 0;
                        bool bAllMemberReady = true;
                        foreach (var member in members)
                        {
                            if (member == null)
                                continue;

                            if (!member.ready)// include yourself
                                bAllMemberReady = false;
                            iGroupVehicleCount++;
                        }

                        if (bAllMemberReady)
                        {
                            Client.SendEventHit("StartLobbyGroup", "Count", "Count", iGroupVehicleCount);
                            Cl2Rc_GroupAction.SendRequest(Allevik.RcClient.Instance.Rc,
                                MMO.Common.Operations.EGroupAction.eSTART_LOBBY, null);
                        }
                    }
                }
            };

            // Walks the non-negative ids in Rc.VehicleSlots and their equipment in
            // Rc.VehiclesEquipments. A slot with no equipment, or with any entry whose Count is
            // below its maxLoad, fails the check and is recorded in needEquipment with its summed
            // Count and maxLoad. On failure it opens the need-to-buy dialog and returns false. On
            // success it returns true and shows nothing.
            Func<int, bool> checkMountedEquip = (int vehicleId) =>
                {
                    VehicleSlotEqipment data = new VehicleSlotEqipment();
                    Dictionary<int, VehicleSlotEqipment> needEquipment = new Dictionary<int, VehicleSlotEqipment>();
                    bool result = true;
                    foreach (int slotId in Allevik.RcClient.Instance.Rc.VehicleSlots)
                    {
                        bool needConfirmItems = true;
                        if (slotId < 0)
                            continue;
                        Dictionary<int, VehicleSlotEqipment> slotEquipment = Allevik.RcClient.Instance.Rc.VehiclesEquipments[slotId];
                        data = new VehicleSlotEqipment();
                        // An empty slot is recorded as Count 0 and maxLoad 100. The loop below
                        // then adds nothing and needConfirmItems stays true, so the slot is not
                        // added a second time, which Dictionary.Add would reject.
                        if (slotEquipment.Count <= 0)
                        {
                            result = false;
                            data.Count = 0;
                            data.maxLoad = 100;
                            needEquipment.Add(slotId, data);
                        }

                        // Example: entries with Count/maxLoad of 3/5 and 5/5 are both summed into
                        // data. The 3/5 entry is under-filled, so the check fails and the slot is
                        // recorded once after the loop with its totals.
                        foreach (KeyValuePair<int, VehicleSlotEqipment> eqip in slotEquipment)
                        {
                            data.Count += eqip.Value.Count;
                            data.maxLoad += eqip.Value.maxLoad; // +100 % loading;
                            if (eqip.Value.Count < eqip.Value.maxLoad)
                            {
                                result = false;
                                needConfirmItems = false;
                            }
                        }
                        if (needConfirmItems == false)
                        {
                            needEquipment.Add(slotId, data);
                        }
                    }
                    if (result)
                    {
                        return result;
                    }
                    else
                    {
                        // Hands the dialog the slots to refill together with playAction, and calls
                        // SetAreaClosable on its window.
                        UIManager.Instance().ShowDialog<WarehouseNeedToBuyEquipment>(m_warehouseNeedToBuyEquipmentPrefab,
                                                                               (equipment, window) =>
                                                                               {
                                                                                   equipment.SetView(needEquipment, playAction, window);
                                                                                   window.SetAreaClosable();
                                                                               });
                        return false;
                        
                    }
                };

            // When the stored NeedToCheckEquipment flag is true and the check fails, the flag is
            // cleared and the press ends with the dialog shown. If the check passes here, it runs
            // again just below. With the flag false, the check below is the only one.
            if (GlobalDataStorageManager.Instance.GetData("NeedToCheckEquipment", false))
            {
                if (!checkMountedEquip(HangarController.CurrentVehicleId))
                {
                    GlobalDataStorageManager.Instance.SetData("NeedToCheckEquipment", false);
                    return;
                }
            }

            if (!checkMountedEquip(HangarController.CurrentVehicleId))
                return;

            // BattleCount cycles from 0 to c_battleCount over presses that pass the check, and
            // playAction runs in both branches.
            int count = GlobalDataStorageManager.Instance.GetData("BattleCount", 0);
            if (count < c_battleCount)
            {
                GlobalDataStorageManager.Instance.SetData("BattleCount", count + 1);
                playAction();
            }
            else
            {
                GlobalDataStorageManager.Instance.SetData("BattleCount", 0);
                playAction();
            }
        }

        /// <summary>
        /// Connects to the game service first when it is not connected, then requests the
        /// achievements UI in the same call without waiting for the connection.
        /// </summary>
        public void OnPressShowAchievements()
        {
            if (!SA_Singleton<UM_GameServiceManager>.Instance.IsConnected)
            {
                SA_Singleton<UM_GameServiceManager>.Instance.Connect();
            }

            SA_Singleton<UM_GameServiceManager>.Instance.ShowAchievementsUI();
        }

        /// <summary>
        /// Handler for Rc.OnUserNameChanged, subscribed in Start and removed in OnDestroy. It
        /// localizes the name the same way Start does.
        /// </summary>
        private void OnChangePlayerName()
        {
            m_playerName.text = Game.Instance.LocalizeString(MMO.Client.Unity.Allevik.Rc.Instance.UserName);
        }

        public void OnPressShowShop()
        {
            m_shop.gameObject.SetActive(true);
        }

        public void OnPressShowBuyGoldsDlg()
        {
            ShowBuyDlg(false);
        }
        
        public void OnPressShowBuyCoinsDlg()
        {
            ShowBuyDlg(true);
        }

        /// <summary>
        /// Creates the buy dialog once under this screen and reuses it on later calls. Passing true
        /// for coins calls OnPressBuyGold, and passing false calls OnPressBuyMoney.
        /// </summary>
        private void ShowBuyDlg(bool coins)
        {
            if (m_buyGoldsDlg == null)
            {
                m_buyGoldsDlg = Instantiate(m_buyGoldsDlgPref);
                m_buyGoldsDlg.transform.SetParent(transform, false);
            }
            m_buyGoldsDlg.gameObject.SetActive(true);
            if (coins)
            {
                m_buyGoldsDlg.OnPressBuyGold();
            }
            else
            {
                m_buyGoldsDlg.OnPressBuyMoney();
            }
        }

        /// <summary>
        /// Reads the config keys test.string and test.int, falling back to defaultValue and 0, and
        /// logs both values.
        /// </summary>
        void TestLoadFromSv()
        {
            string testStr = TrueApi.Core.Instance.GetCfgStr("test.string", "defaultValue");
            int testInt = TrueApi.Core.Instance.GetCfgInt("test.int", 0);
            Debug.Log("[TestLoadFromSv]From server: str:" + testStr + " int:" + testInt);
        }
        /// <summary>
        /// Runs once as a coroutine. Each handler added here has a matching removal in OnDestroy,
        /// and any new subscription needs one too.
        /// </summary>
        System.Collections.IEnumerator Start()
        {
            Utils.IAP.Instance.Init();

            Allevik.RcClient.Instance.Rc.OnChangeGroupState += OnChangeGroupState;
            // A player who enters this screen while in a group is reported to the server as not
            // ready.
            if (Allevik.RcClient.Instance.Rc.Group != null)
            {
                Cl2Rc_GroupAction.SendRequest(
                            Allevik.RcClient.Instance.Rc, MMO.Common.Operations.EGroupAction.eNOT_READY, null);
            }

            Allevik.RcClient.Instance.Rc.OnMigrateAccount += OnMigrateAccount;
            Core.Game.Instance.OnAdvGiftAvaliable += OnOpenRewardDlg;
            Allevik.RcClient.Instance.Rc.OnXpChanges += OnChangeXp;

            Allevik.RcClient.Instance.Rc.OnUserNameChanged += OnChangePlayerName;
            EGamePlatfrom platform = EGamePlatfrom.NONE;
            // The platform is always overwritten to WP8 before migration starts.
            platform = EGamePlatfrom.WP8;
            StartCoroutine(MigrationWork(platform));

            System.GC.Collect();
            Application.targetFrameRate = 60;

            if (Advertisement.isSupported && !Advertisement.isInitialized)
            {
                Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");
            }

            m_playerName.text = Game.Instance.LocalizeString(MMO.Client.Unity.Allevik.Rc.Instance.UserName);

            // Asks the server to start a rewarded-ads session. Rc_OnStartRevardedAds receives the
            // reply and, on success, its token.
            Cl2Rc_StartRevardedAds.SendRequest(Allevik.RcClient.Instance.Rc, "u", Rc_OnStartRevardedAds);

            // Refresh requests for equipment and items. Their callbacks only log or do nothing.
            Cl2Rc_TryToRefreshEquipments.SendRequest(Allevik.RcClient.Instance.Rc, (handler, ret) => { });
            Cl2Rc_TryToRefreshItems.SendRequest(Allevik.RcClient.Instance.Rc, (handler, ret) => { Debug.Log("Refresh Items done."); });

            // After the factory cleanup, the coroutine polls once per frame until
            // UnloadUnusedAssets is done, then collects again and draws the XP bar. Later XP
            // changes arrive through OnChangeXp.
            LevelObjects.Factory.Instance.Cleanup();
            AsyncOperation unloader = Resources.UnloadUnusedAssets();

            while (!unloader.isDone)
                yield return null;

            System.GC.Collect();
            UpdateXpView();

            yield return new WaitForSeconds(2f);
        }

        /// <summary>
        /// Handler for Rc.OnXpChanges. It redraws the bar and passes the old and new XP on to
        /// TryToShowLevelRewards.
        /// </summary>
        private void OnChangeXp(int oldValue, int value)
        {
            UpdateXpView();
            TryToShowLevelRewards(oldValue, value);
        }

        private void TryToShowLevelRewards(int oldXpValue, int newXpValue)
        {
            int oldLevel = MMO.Client.Unity.Allevik.Rc.Xp2Level(oldXpValue);
            int level = MMO.Client.Unity.Allevik.Rc.Xp2Level(newXpValue);

            if (oldLevel == level)
                return;
        }

        /// <summary>
        /// Sends one migration request. It uses the game service player id if a player appears
        /// within about 3 seconds, otherwise NONE with an empty id. It is skipped in the
        /// editor.
        /// </summary>
        System.Collections.IEnumerator MigrationWork(EGamePlatfrom eGamePlatfrom)
        {
            // Time budget for waiting on a game-service player, reduced by Time.deltaTime each
            // frame. At 60 fps it runs out after about 180 frames.
            float time = 3f;
            if (Application.installMode == ApplicationInstallMode.Editor)
            {
                yield break;
            }

            // When the service is not connected, it waits 0.3 s, starts connecting and waits 5 s
            // more before the 3 s poll begins. The fallback request can therefore go out about 8.3
            // s after start.
            if (!SA_Singleton<UM_GameServiceManager>.Instance.IsConnected)
            {
                yield return new WaitForSeconds(0.3f);
                SA_Singleton<UM_GameServiceManager>.Instance.Connect();
                yield return new WaitForSeconds(5f);
            }

            while (true)
            {
                if (time < 0f)
                {
                    Cl2Rc_TryMigrate.SendRequest(Allevik.RcClient.Instance.Rc, EGamePlatfrom.NONE, string.Empty, SystemInfo.deviceUniqueIdentifier);
                    yield break;

                }

                if (SA_Singleton<UM_GameServiceManager>.Instance.Player != null)
                {
                    break;
                }
                
                time -= Time.deltaTime;
                yield return null;
            }

            // Only this path uses the platform passed from Start. Both requests include
            // SystemInfo.deviceUniqueIdentifier.
            Cl2Rc_TryMigrate.SendRequest(
                Allevik.RcClient.Instance.Rc, eGamePlatfrom,
                SA_Singleton<UM_GameServiceManager>.Instance.Player.PlayerId, SystemInfo.deviceUniqueIdentifier);
        }
        /// <summary>
        /// Handler for Rc.OnMigrateAccount. A guid equal to the local Rc.Guid clears CanMigrate and
        /// shows nothing. A different guid opens the migration dialog only while CanMigrate is
        /// true.
        /// </summary>
        private void OnMigrateAccount(ExitGames.Client.Photon.Hashtable data)
        {
            string guid = (string) data["guid"];
            if (Allevik.RcClient.Instance.Rc.Guid == guid)
            {
                Allevik.RcClient.Instance.Rc.CanMigrate = false;
            }
            else
            {
                if (!Allevik.RcClient.Instance.Rc.CanMigrate)
                {
                    return;
                }

               // Init receives the event data. OK runs migrateWindow.OnMigrate and Cancel runs
               // migrateWindow.OnCancel, and each then closes the modal window.
               UIManager.Instance().ShowDialog<MigrateWindow>(m_migrateWindowPrefab, LocalizedText.GetText("MIGRATION.HEADER"),
                               (migrateWindow, modalWindow) =>
                               {
                                   migrateWindow.Init(data);
                                   modalWindow.SetOkayButtonCallbackAndName(() =>
                                                          {
                                                              migrateWindow.OnMigrate();
                                                              modalWindow.Close();
                                                          }, LocalizedText.GetText("MIGRATION.OK"));
                                   modalWindow.SetNoButtonCallbackAndName(() =>
                                                          {
                                                              migrateWindow.OnCancel();
                                                              modalWindow.Close();
                                                          }, LocalizedText.GetText("BUTTON.CANCEL"));
                               });
            }
        }

        /// <summary>
        /// Removes each of the five handlers Start added, so the shared Rc and Game instances hold
        /// no delegates to this destroyed screen.
        /// </summary>
        void OnDestroy()
        {
            Allevik.RcClient.Instance.Rc.OnChangeGroupState -= OnChangeGroupState;
            Allevik.RcClient.Instance.Rc.OnMigrateAccount -= OnMigrateAccount;
            Core.Game.Instance.OnAdvGiftAvaliable -= OnOpenRewardDlg;
            Allevik.RcClient.Instance.Rc.OnXpChanges -= OnChangeXp;
            Allevik.RcClient.Instance.Rc.OnUserNameChanged -= OnChangePlayerName;
        }

        /// <summary>
        /// The current level is the last levelup entry, in enumeration order, whose xp threshold is
        /// at or below Rc.Xp, or key 1 if there is none. The bar fills between that threshold and
        /// the threshold of key + 1.
        /// </summary>
        private void UpdateXpView()
        {
            long lLevelKey = 1;

            foreach (KeyValuePair<long, StaticData.levelup> level in StaticDb.Instance.levelup)
            {
                if (Allevik.RcClient.Instance.Rc.Xp >= level.Value.xp.Value)
                    lLevelKey = level.Key;
            }

            int iStartXP = StaticDb.Instance.levelup[lLevelKey].xp.Value;
            int iEndXP = StaticDb.Instance.levelup[lLevelKey].xp.Value;

            StaticData.levelup nextLevel;
            // At the last level there is no key + 1, so start and end stay equal and the bar is
            // shown full.
            if (StaticDb.Instance.levelup.TryGetValue((lLevelKey + 1), out nextLevel))
            {
                iEndXP = nextLevel.xp.Value;
            }

            int iXP = Allevik.RcClient.Instance.Rc.Xp;
            // Example: a threshold of 100 for the current key and 250 for the next, with Xp 175,
            // gives fill = (175 - 100) / 150 = 0.5. Xp above the next threshold is clamped, so the
            // fill never exceeds 1.
            iXP = iXP >= iEndXP ? iEndXP : iXP;
            m_xpFill.fillAmount = iEndXP > iStartXP ? (iXP - iStartXP) / (float) (iEndXP - iStartXP) : 1f;

            m_levelName.text = StaticDb.Instance.levelup[lLevelKey].name.Value;
        }

        /// <summary>
        /// Reply to the rewarded-ads request sent in Start. The handler is cast to the operation's
        /// Handler type, and a failed cast or an unsuccessful response starts nothing.
        /// </summary>
        private void Rc_OnStartRevardedAds(MMO.Common.IOperationHandler handler, MMO.Common.EOpRet ret)
        {
            if (this.gameObject == null)
            {
                return;
            }
            Cl2Rc_StartRevardedAds.Handler resHandler = handler as Cl2Rc_StartRevardedAds.Handler;
            if (resHandler != null && resHandler.Response.m_bSuccess)
            {
                StartCoroutine(WaitAds(resHandler.Response.m_token));
            }
        }

        /// <summary>
        /// After a 0.1 s delay, polls once a second until ads are supported and the rewardedVideo
        /// placement is ready, then hands the token to m_showAds and ends. The wait has no time
        /// limit.
        /// </summary>
        System.Collections.IEnumerator WaitAds(string token)
        {
            yield return new WaitForSeconds(0.1f);
            while (true)
            {
                if (Advertisement.isSupported && Advertisement.IsReady("rewardedVideo"))
                {
                    m_showAds.Token = token;
                    break;
                }
                yield return new WaitForSeconds(1f);
            }
        }

        void Update()
        {
            if (m_bShowOptions && m_optionsDlg == null)
            {
                m_bShowOptions = false;
            }
        }

        void OnEnable()
        {
            m_callCheckRoutine = StartCoroutine(CallCheck());
        }

        void OnDisable()
        {
            if (m_callCheckRoutine != null)
            {
                StopCoroutine(m_callCheckRoutine);
                m_callCheckRoutine = null;
            }
        }

        /// <summary>
        /// Calls m_showAds.ShowCheck once a second until OnDisable stops it.
        /// </summary>
        System.Collections.IEnumerator CallCheck()
        {
            while (true)
            {
                m_showAds.ShowCheck();
                yield return new WaitForSeconds(1f);
            }
        }
    }
}
