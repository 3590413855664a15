/*
 * Tests buying slots and vehicles, loading slots and equipment, collections, and upgrades. Some
 * tests send requests directly, and others go through the hangar's screens. Each test makes its
 * own account through LogInNew, so balances, slots and the selected slot start from known values.
 * To set up a case, server-side state is changed directly on the lobby's account or variables, and
 * lobby variables are put back in a finally. Tests that place the hangar end with LeaveHangar,
 * which resets the engine and restarts the client. Waits use RcServer.Pump, mostly ticking
 * EngineLoop in the condition so screens can react between answers.
 */
using System;
using System.Linq;
using Allevik;
using MMO.Client.Unity.Allevik;
using MMO.Common;
using MMO.Common.Operations;
using MMO.DbProxy.StaticData.Collections;
using UI;
using UI.Arsenal;
using UI.Hangar.Warehouse;
using UI.Navigation;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Cl2Rc_TryStartUpgrade = MMO.Client.Unity.Operations.Cl2Rc_TryStartUpgrade;
using Cl2Rc_TryEndUpgrade = MMO.Client.Unity.Operations.Cl2Rc_TryEndUpgrade;
using Cl2Rc_TryToBuySlot = MMO.Client.Unity.Operations.Cl2Rc_TryToBuySlot;
using Cl2Rc_TryToChangeSlot = MMO.Client.Unity.Operations.Cl2Rc_TryToChangeSlot;
using Cl2Rc_TryToRefreshItems = MMO.Client.Unity.Operations.Cl2Rc_TryToRefreshItems;
using Cl2Rc_GetServerVariables = MMO.Client.Unity.Operations.Cl2Rc_GetServerVariables;

namespace Game.Tests
{
    /// <summary>
    /// The hangar's jobs as its screens send them, against the server stand-in.
    /// </summary>
    [Collection("Rc")]
    public class HangarTests
    {
        private static string VehicleSet
        {
            // The first set type's name is the set argument that slot purchases and vehicle slot
            // changes send.
            get { return StaticDb.Instance.set_type[1].name.Value; }
        }

        /// <summary>
        /// A new account with the given golds, logged in, with its items as the hangar fetches
        /// them, and its first slot selected.
        /// </summary>
        private static Rc LogInNew(int golds)
        {
            // A fresh GUID as the login gives every test its own account, so tests never share
            // balances or slots.
            var account = RcServer.Connect().Lobby.AddAccount(Guid.NewGuid().ToString("N"), "pw");
            account.Golds = golds;
            Assert.Equal(ELoginType.eNORMAL, RcServer.LogIn(account.Login, "pw").Response.m_eLoginType);
            var rc = RcClient.Instance.Rc;
            // The items are fetched so rc.Items holds the account's items as the hangar would see
            // them.
            RcServer.Await(done => Cl2Rc_TryToRefreshItems.SendRequest(rc, done));
            // SelectedSlot is static, so it is put back to the first slot for each test.
            HangarController.SelectedSlot = 0;
            return rc;
        }

        private static void BuySlot(Rc rc)
        {
            // The result is not checked here; callers compare slot counts and balances to tell a
            // purchase from a refusal.
            RcServer.Await(done => Cl2Rc_TryToBuySlot.SendRequest(rc, VehicleSet, done));
        }

        private static void BuyVehicle(Rc rc, int vehicleId)
        {
            // A purchase must succeed; the three string arguments are passed empty.
            Assert.True(RcServer.Await(done => rc.TryBuyVehicle(vehicleId, string.Empty, string.Empty, string.Empty, done)).Response.m_bSuccess);
        }

        [Fact]
        public void ABoughtSlotIsEmptyAndCostsItsPriceAndIsRefusedWhenShort()
        {
            var rc = LogInNew(1000);
            // The values come back as objects and are cast to int for the price checks.
            var prices = RcServer.Await(done => Cl2Rc_GetServerVariables.SendRequest(rc, new[] { "slot_coins_price", "slot_money_price" }, done)).Response.m_variables;

            BuySlot(rc);
            Assert.Equal(2, rc.VehicleSlots.Count);
            // The new slot holds a negative vehicle id, which is how an empty slot is kept.
            Assert.True(rc.VehicleSlots[1] < 0);
            Assert.Equal(1000 - (int)prices["slot_coins_price"], rc.Golds);

            // The next slot is paid in money, and the account cannot afford it, so the purchase
            // must be refused: the slot count stays at 2 and the money is unchanged.
            Assert.True(rc.Money < (int)prices["slot_money_price"]);
            int money = rc.Money;
            BuySlot(rc);
            Assert.Equal(2, rc.VehicleSlots.Count);
            Assert.Equal(money, rc.Money);
        }

        [Fact]
        public void ABoughtVehicleLoadsIntoTheSelectedSlot()
        {
            var rc = LogInNew(1000);
            BuyVehicle(rc, 2);
            Assert.True(rc.HasVehicle(2));
            // The purchase costs the vehicle's gold price from the starting 1000 golds.
            Assert.Equal(1000 - StaticDb.Instance.vehicle[2].gold_price.Value, rc.Golds);

            // The slot is passed as SelectedSlot + 1, which is 1 for the first slot, and the
            // vehicle replaces what that slot held.
            RcServer.Await(done => Cl2Rc_TryToChangeSlot.SendRequest(rc, VehicleSet, 2, HangarController.SelectedSlot + 1, -1, done));
            Assert.Equal(new[] { 2 }, rc.VehicleSlots);
            Assert.Equal(2, HangarController.CurrentVehicleId);
        }

        [Fact]
        public void SlotsHoldingAWholeCollectionGiveItsBonus()
        {
            var rc = LogInNew(2000);
            BuySlot(rc);
            StaticData.vehicle_collections collection;
            // The first vehicle beside an empty slot completes no collection.
            Assert.False(CollectionsManager.TryToGetCollection(rc.VehicleSlots, out collection));

            // The purchase fills the free slot on its own, giving slots [1, 2], which match
            // collection 2.
            BuyVehicle(rc, 2);
            Assert.Equal(new[] { 1, 2 }, rc.VehicleSlots);
            Assert.True(CollectionsManager.TryToGetCollection(rc.VehicleSlots, out collection));
            Assert.Same(StaticDb.Instance.vehicle_collections[2], collection);
        }

        /// <summary>
        /// The hangar as examples/Start places it, with the Start scene's managers, the dialogs'
        /// window and the options that the hangar takes.
        /// </summary>
        private static void PlaceHangar()
        {
            // The factory and the Start scene's managers are placed before MainHangar.Place, so
            // the hangar finds them when it is built.
            MainHangar.PlaceFactory();
            EngineLoop.Place<GlobalDataStorageManager>();
            var ui = EngineLoop.Place<UIManager>();
            ui.m_modalWindowPrefab = Program.ModalWindowPrefab();
            ui.m_proccessPrefab = EngineLoop.Prefab<ProcessView>().gameObject;
            ui.m_options = EngineLoop.Prefab<OptionsDlg>();
            MainHangar.Place();
        }

        private static void LeaveHangar()
        {
            // Resetting the engine destroys the screens, but their subscriptions stay on the Rc.
            // Disconnect and Init give the next test a new client whose events reach no destroyed
            // screen.
            EngineLoop.Reset();
            // The hangar's screens stay subscribed to this Rc.
            RcClient.Instance.Disconnect();
            RcClient.Instance.Init();
        }

        /// <summary>
        /// The collections panel of the placed hangar, and in it the first collection.
        /// </summary>
        private static void OpenCollection()
        {
            UnityEngine.Object.FindObjectOfType<NavigationController>().OpenPanel("collections");
            // The panel builds its titles over later frames and answers, so the engine ticks until
            // a title exists to open.
            RcServer.Pump(() => { EngineLoop.Tick(0.02f); return UnityEngine.Object.FindObjectOfType<CollectionTitleView>() != null; });
            UnityEngine.Object.FindObjectOfType<CollectionTitleView>().OnOpenCollection();
        }

        [Fact]
        public void TwoFingersZoomAnOpenCollectionInAndOut()
        {
            LogInNew(0);
            try
            {
                PlaceHangar();
                OpenCollection();
                RcServer.Pump(() => { EngineLoop.Tick(0.02f); return UnityEngine.Object.FindObjectOfType<UI.Controls.UIZoomController>() != null; });
                var collection = UnityEngine.Object.FindObjectOfType<UI.Controls.UIZoomController>().transform;

                // Fingers moving apart zoom in by a step a frame; moving together, out.
                EngineLoop.Pinch(30);
                EngineLoop.Tick(0.02f);
                Assert.Equal(1.05f, collection.localScale.x, 3);
                EngineLoop.Pinch(-30);
                EngineLoop.Tick(0.02f);
                Assert.Equal(1.0f, collection.localScale.x, 3);
            }
            finally
            {
                LeaveHangar();
            }
        }

        [Fact]
        public void TheFightPressListsTheEquipmentMissingInTheDialog()
        {
            var rc = LogInNew(0);
            // A second vehicle, whose id no equipment has, in a second slot.
            var other = StaticDb.Instance.vehicle.Values.First(v => !StaticDb.Instance.equipment_entry.ContainsKey(v.id.Value));
            var account = RcServer.Connect().Lobby.Find(rc.AccountId);
            // A new empty slot is added on the server first, and the second vehicle is then added
            // to the account.
            account.VehicleSlots.Add(-1);
            account.AddVehicle(other.id.Value, true);
            // Refreshing the items brings the client the new slot and vehicle before the loads
            // below.
            RcServer.Await(done => Cl2Rc_TryToRefreshItems.SendRequest(rc, done));
            foreach (var item in rc.Items)
                RcServer.Await(done => Cl2Rc_TryToChangeSlot.SendRequest(rc, StaticDb.Instance.set_type[2].name.Value, -1, 1, item.id.Value, done));
            try
            {
                PlaceHangar();
                UnityEngine.Object.FindObjectOfType<SelectCharacterScreen>().OnPressStartBtn();
                EngineLoop.Tick(0.02f);
                var rows = UnityEngine.Object.FindObjectsOfType<MissedEquipmentView>();
                // Both vehicles are expected as rows. Names are sorted on both sides because the
                // rows can be found in any order.
                Assert.Equal(new[] { 1, other.id.Value }.Select(id => Utils.TextUtils.VehicleName(id, StaticDb.Instance.vehicle[id].name.Value)).OrderBy(n => n), rows.Select(row => row.m_name.text).OrderBy(n => n));
                // Every row must show 0 %, meaning none of the needed equipment is held.
                Assert.All(rows, row => Assert.Equal("0 %", row.m_currentCount.text));
            }
            finally
            {
                LeaveHangar();
            }
        }

        [Fact]
        public void ADragTurnsTheHangarCameraAroundTheTankAndItEasesBack()
        {
            LogInNew(0);
            try
            {
                PlaceHangar();
                var camera = UnityEngine.Object.FindObjectOfType<SelectCharacterScreen>().m_hangarCamera.transform;
                var tank = UnityEngine.Object.FindObjectOfType<VehicleChanger>().m_spawnPoint.position;
                // Two seconds of frames let the camera settle before its starting rotation and
                // distance are recorded.
                EngineLoop.Run(2, 0.02f);
                var start = camera.rotation;
                float yaw = camera.eulerAngles.y;
                float distance = Vector3.Distance(camera.position, tank);

                EngineLoop.Drag(40, 0);
                EngineLoop.Run(2, 0.02f);
                // The test expects a 40-unit horizontal drag to turn the camera's yaw by 10
                // degrees while its distance to the tank stays the same, so the camera orbits
                // rather than moves away.
                Assert.Equal(yaw + 10, camera.eulerAngles.y, 3);
                Assert.Equal(distance, Vector3.Distance(camera.position, tank), 3);

                // Thirty seconds in half-second steps give the easing time to bring the rotation
                // within 0.1 degrees of where it started.
                EngineLoop.Run(30, 0.5f);
                Assert.True(Quaternion.Angle(start, camera.rotation) < 0.1f);
            }
            finally
            {
                LeaveHangar();
            }
        }

        [Fact]
        public void AVehicleBoughtInTheCatalogueIsListedOnce()
        {
            var rc = LogInNew(1000);
            try
            {
                PlaceHangar();
                UnityEngine.Object.FindObjectOfType<NavigationController>().OpenPanel("vehicles");
                var cards = UnityEngine.Object.FindObjectOfType<VehicleLevelListContoller>().m_vehicleContainer;
                // Answers come in order: once this one is, so are those that the hangar asked for.
                EngineLoop.Run(1, 0.02f);
                bool answered = false;
                // The callback only sets a flag, and the pump ticks the engine until that flag is
                // set.
                Cl2Rc_GetServerVariables.SendRequest(rc, new[] { "slot_coins_price" }, (handler, ret) => answered = true);
                RcServer.Pump(() => { EngineLoop.Tick(0.02f); return answered; });
                // One more second lets the cards for the earlier answers be built before they are
                // counted.
                EngineLoop.Run(1, 0.02f);
                int listed = cards.childCount;
                Assert.True(listed > 0);

                BuyVehicle(rc, 2);
                EngineLoop.Run(1, 0.02f);
                // The purchase must not add a second card for a vehicle that is already listed.
                Assert.Equal(listed, cards.childCount);
            }
            finally
            {
                LeaveHangar();
            }
        }

        [Fact]
        public void ACollectionEntryIsMarkedWhenAPurchasePutsItsVehicleInASlot()
        {
            var rc = LogInNew(2000);
            BuySlot(rc);
            try
            {
                PlaceHangar();
                OpenCollection();
                // An entry counts as marked while its selected content is active.
                Func<int> marked = () => Array.FindAll(UnityEngine.Object.FindObjectsOfType<CollectionEntryView>(), e => e.m_selectedContent.gameObject.activeSelf).Length;
                // At first only the vehicle already in a slot is marked, once the panel has built
                // its entries.
                RcServer.Pump(() => { EngineLoop.Tick(0.02f); return marked() == 1; });

                BuyVehicle(rc, 2);
                // No pump is needed, because the purchase's answer is handled inside BuyVehicle's
                // Await and it marks vehicle 2's entry.
                Assert.Equal(2, marked());
            }
            finally
            {
                LeaveHangar();
            }
        }

        [Fact]
        public void TheCollectionBonusDialogStaysShutWhenItsPanelIsEnabledAgain()
        {
            var rc = LogInNew(2000);
            // One slot purchase and one vehicle purchase complete collection 2 before the hangar
            // is placed, so the bonus is showing from the start.
            BuySlot(rc);
            BuyVehicle(rc, 2);
            try
            {
                PlaceHangar();
                var bonus = UnityEngine.Object.FindObjectOfType<CollectionBonusController>();
                Assert.True(bonus.m_collectionBonus.gameObject.activeSelf);

                // Turning the panel off and on again must not bring up the done-collection window
                // a second time.
                bonus.gameObject.SetActive(false);
                bonus.gameObject.SetActive(true);
                Assert.Null(UnityEngine.Object.FindObjectOfType<UI.Hangar.Collections.CollectionDoneInfo>());
            }
            finally
            {
                LeaveHangar();
            }
        }

        /// <summary>
        /// The full-collection achievement needs every vehicle; a new account owns one.
        /// </summary>
        [Fact]
        public void TheHangarUnlocksNoFullCollectionAchievementForOneVehicle()
        {
            LogInNew(0);
            // Console output is captured during the hangar's first frame, and the console is
            // restored in the finally before the hangar is left.
            var log = new System.IO.StringWriter();
            var console = Console.Out;
            Console.SetOut(log);
            try
            {
                PlaceHangar();
                EngineLoop.Tick(0.02f);
            }
            finally
            {
                Console.SetOut(console);
                LeaveHangar();
            }
            Assert.DoesNotContain("best_kollekcioned", log.ToString());
        }

        /// <summary>
        /// The server refuses a purchase that the hangar's balance allows (spent elsewhere).
        /// </summary>
        [Fact]
        public void APurchaseThatTheServerRefusesHidesTheProcess()
        {
            var rc = LogInNew(1000);
            try
            {
                PlaceHangar();
                UnityEngine.Object.FindObjectOfType<NavigationController>().OpenPanel("vehicles");
                // The engine ticks until the vehicles panel has more than one card, and the second
                // card's info button is then pressed.
                RcServer.Pump(() => { EngineLoop.Tick(0.02f); return UnityEngine.Object.FindObjectsOfType<VehicleLevelGroupInfoView>().Length > 1; });
                UnityEngine.Object.FindObjectsOfType<VehicleLevelGroupInfoView>()[1].m_infoButton.onClick.Invoke();
                // Zeroing the server's golds after the client has fetched 1000 makes the client
                // allow the purchase while the server refuses it.
                RcServer.Connect().Lobby.Find(rc.AccountId).Golds = 0;

                UnityEngine.Object.FindObjectOfType<VehicleInfoView>().OnBuyVehicle();
                // The ProcessView appears at the press and must be hidden by the refusal's answer.
                Assert.NotNull(UnityEngine.Object.FindObjectOfType<ProcessView>());
                RcServer.Pump(() => { EngineLoop.Tick(0.02f); return UnityEngine.Object.FindObjectOfType<ProcessView>() == null; });
                Assert.False(rc.HasVehicle(2));
            }
            finally
            {
                LeaveHangar();
            }
        }

        /// <summary>
        /// A card given an owned vehicle and then one to buy shows the second one's price.
        /// </summary>
        [Fact]
        public void ACardGivenAnotherVehicleShowsItsPrice()
        {
            LogInNew(0);
            try
            {
                // Only the factory is placed, so the card is checked alone, without the hangar.
                MainHangar.PlaceFactory();
                var card = EngineLoop.Prefab<VehicleLevelGroupInfoView>();
                card.SetData(StaticDb.Instance.vehicle[HangarController.CurrentVehicleId]);
                // The current vehicle is owned, so its card hides the price; switching the same
                // card to vehicle 2 must show it.
                Assert.False(card.m_priceContent.gameObject.activeSelf);

                card.SetData(StaticDb.Instance.vehicle[2]);
                Assert.True(card.m_priceContent.gameObject.activeSelf);
            }
            finally
            {
                EngineLoop.Reset();
            }
        }

        /// <summary>
        /// Without a slot price from the server the slots are still built, the buy slot locked.
        /// </summary>
        [Fact]
        public void TheSlotsAreBuiltWhenTheServerMissesASlotPrice()
        {
            LogInNew(0);
            var variables = RcServer.Connect().Lobby.Variables;
            // The removed value is kept so the finally can put it back into the shared lobby
            // variables.
            object price = variables["slot_money_price_2"];
            variables.Remove("slot_money_price_2");
            try
            {
                PlaceHangar();
                var view = UnityEngine.Object.FindObjectOfType<VehicleSlotsView>();
                // The method group is wrapped so each call searches the scene again for the slot
                // views built since the last call.
                Func<VehicleSlotView[]> slots = UnityEngine.Object.FindObjectsOfType<VehicleSlotView>;
                RcServer.Pump(() => { EngineLoop.Tick(0.02f); return slots().Length > 0; });
                // One more frame after the slots first appear lets each slot finish its content.
                EngineLoop.Tick(0.02f);

                // The slots view's processing indicator must be hidden even though one price never
                // came, while the first slot holds its vehicle and the second slot shows as
                // locked.
                Assert.False(view.m_processing.gameObject.activeSelf);
                Assert.Equal(1, slots()[0].m_vehicleContent.childCount);
                Assert.True(slots()[1].m_lockedContent.gameObject.activeSelf);
            }
            finally
            {
                variables["slot_money_price_2"] = price;
                LeaveHangar();
            }
        }

        [Fact]
        public void ALoadOrUnloadLeavesTheStoresCountAsTheServerHasIt()
        {
            var rc = LogInNew(0);
            var account = RcServer.Connect().Lobby.Find(rc.AccountId);
            int itemId = rc.Items[0].id.Value;
            // The first item's first equipment slot type is the equipment whose count the loads
            // change.
            int rockets = rc.Items[0].eq_slot1_type.Value;
            string equipmentSet = StaticDb.Instance.set_type[2].name.Value;

            // The client's count after the request must match the server account's count for the
            // same type.
            RcServer.Await(done => Cl2Rc_TryToChangeSlot.SendRequest(rc, equipmentSet, -1, 1, itemId, done));
            Assert.True(rc.EquipmentCount(rockets) > 0);
            Assert.Equal(account.Equipments[rockets], rc.EquipmentCount(rockets));

            // The second request passes that type in place of -1 and leaves the count at 0,
            // matching the server again.
            RcServer.Await(done => Cl2Rc_TryToChangeSlot.SendRequest(rc, equipmentSet, rockets, 1, itemId, done));
            Assert.Equal(0, rc.EquipmentCount(rockets));
            Assert.Equal(account.Equipments[rockets], rc.EquipmentCount(rockets));
        }

        [Fact]
        public void AnUpgradeStartedAndAcceleratedRaisesTheStatForItsPrices()
        {
            var rc = LogInNew(1000);
            int vehicleId = HangarController.CurrentVehicleId;
            // The step is read from the vehicle's upgrade table at index 0, and the armor before
            // the upgrade is recorded as the baseline.
            var step = rc.UpgradeManager.GetUpgrade(StaticDb.Instance.vehicle[vehicleId].upgrade_table.Value, 0);
            int armor = UpgradesController.ApplyUpgradeParams(vehicleId).hardness.Value;
            int money = rc.Money;

            // Starting the upgrade costs the step's coin price, and it does not raise the armor
            // while the upgrade is running.
            RcServer.Await(done => Cl2Rc_TryStartUpgrade.SendRequest(rc, EUpgradeType.eARMOR, vehicleId, false, done));
            Assert.Equal(1000 - step.price_coins.Value, rc.Golds);
            Assert.Equal(armor, UpgradesController.ApplyUpgradeParams(vehicleId).hardness.Value);

            // Ending with the last argument true accelerates the upgrade. It costs money as
            // CalcAcceleratePrice of the step's required time, clears the active upgrade, and adds
            // the step's armor.
            RcServer.Await(done => Cl2Rc_TryEndUpgrade.SendRequest(rc, rc.ActiveUpgrade.UpgradeType, rc.ActiveUpgrade.ItemId, true, done));
            Assert.Null(rc.ActiveUpgrade);
            Assert.Equal(money - UpgradeInfoView.CalcAcceleratePrice(step.required_time.Value), rc.Money);
            Assert.Equal(armor + step.armor.Value, UpgradesController.ApplyUpgradeParams(vehicleId).hardness.Value);
        }

        [Fact]
        public void TheUpgradePanelOfAnUpgradeBeingBuiltShowsTheLevelAfterIt()
        {
            var rc = LogInNew(1000);
            // An armor upgrade is already running before the hangar opens.
            RcServer.Await(done => Cl2Rc_TryStartUpgrade.SendRequest(rc, EUpgradeType.eARMOR, HangarController.CurrentVehicleId, false, done));
            try
            {
                PlaceHangar();
                UnityEngine.Object.FindObjectOfType<NavigationController>().OnUpgradeButton();
                EngineLoop.Run(2, 0.02f);
                // Level 1 is being built; the panel shows the next one, whose gain it shows.
                Assert.Equal("2", UnityEngine.Object.FindObjectOfType<UpgradeInfoView>().m_level.text);
            }
            finally
            {
                LeaveHangar();
            }
        }

        [Fact]
        public void AnUpgradeEndedFromTheRunningUpgradesDialogEndsThePanelsWait()
        {
            var rc = LogInNew(1000);
            try
            {
                PlaceHangar();
                UnityEngine.Object.FindObjectOfType<NavigationController>().OnUpgradeButton();
                EngineLoop.Run(2, 0.02f);
                var view = UnityEngine.Object.FindObjectOfType<UpgradeInfoView>();
                view.PressStartUpgrade();
                // The panel shows its progress content once the server has accepted the start.
                RcServer.Pump(() => view.m_progressContent.gameObject.activeSelf);

                // A second start shows the running upgrade, whose dialog ends it for cubes.
                view.PressStartUpgrade();
                // Pressing the accelerate button in the running-upgrade dialog ends the upgrade,
                // and the panel must go back from its progress content to its start content.
                UnityEngine.Object.FindObjectOfType<CurrentUpgradeInfoView>().m_accelerateButton.onClick.Invoke();
                RcServer.Pump(() => rc.ActiveUpgrade == null);
                Assert.False(view.m_progressContent.gameObject.activeSelf);
                Assert.True(view.m_startContent.gameObject.activeSelf);
            }
            finally
            {
                LeaveHangar();
            }
        }

        [Fact]
        public void TheUpgradesScreenMarksTheGainOfTheSelectedTypeWhenItsCheckIsAnsweredFirst()
        {
            var rc = LogInNew(0);
            try
            {
                PlaceHangar();
                UnityEngine.Object.FindObjectOfType<NavigationController>().OnUpgradeButton();
                // Answers come in order: once this one is, so is the screen's check, before its next frame.
                RcServer.Await(done => Cl2Rc_GetServerVariables.SendRequest(rc, new[] { "slot_coins_price" }, done));
                EngineLoop.Run(2, 0.02f);
                var stats = UnityEngine.Object.FindObjectOfType<TankInfoView>();
                // The armor row marks its gain and the attack speed row does not, which the test
                // expects from armor being the selected type.
                Assert.True(stats.m_armor.m_updageValueText.gameObject.activeSelf);
                Assert.False(stats.m_attackSpeed.m_updageValueText.gameObject.activeSelf);
            }
            finally
            {
                LeaveHangar();
            }
        }

        [Fact]
        public void TheUpgradesScreenOpenedAgainHandlesAStartOnce()
        {
            LogInNew(0);
            try
            {
                PlaceHangar();
                var navigation = UnityEngine.Object.FindObjectOfType<NavigationController>();
                // Three rounds of opening and closing the screen must leave exactly one start
                // handler on the fourth opening, so each opening may not add a handler without
                // removing the last one.
                for (int i = 0; i < 3; ++i)
                {
                    navigation.OnUpgradeButton();
                    navigation.CloseAll();
                }
                navigation.OnUpgradeButton();
                Assert.Single(UnityEngine.Object.FindObjectOfType<UpgradeInfoView>().onUpgradeStart.GetInvocationList());
            }
            finally
            {
                LeaveHangar();
            }
        }

        [Fact]
        public void TheFightPressSkipsAnEmptySlotInTheEquipmentCheck()
        {
            var rc = LogInNew(1000);
            // After the slot purchase, the second slot is empty.
            BuySlot(rc);
            try
            {
                // Only the managers and the selection screen are placed, without the hangar.
                EngineLoop.Place<GlobalDataStorageManager>();
                EngineLoop.Place<UIManager>();
                EngineLoop.Place<SelectCharacterScreen>().OnPressStartBtn();
                EngineLoop.Tick(0.02f);
                // The press must reach the Lobby scene within one frame, so the empty slot is not
                // counted as missing equipment.
                Assert.Equal("Lobby", SceneManager.GetActiveScene().name);
            }
            finally
            {
                EngineLoop.Reset();
            }
        }
    }
}
