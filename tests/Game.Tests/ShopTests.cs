/*
 * Runs the shop, warehouse, equipment slots and codex against RcServer, each test with a new
 * account, so balances start from known values. LogInNew makes the account on the server, logs in
 * through RcClient.Instance and waits for the item refresh, so rc.Items and equipment data are
 * filled before use. RcServer.Await sends one request and returns its answered handler. Panel
 * tests build their UI through EngineLoop and reset it in finally. Several tests rely on answers
 * coming in request order: a refresh answered after a purchase shows the purchase was answered
 * too.
 */
using System;
using System.Linq;
using Allevik;
using MMO.Client.Unity.Allevik;
using MMO.Common;
using UI;
using UI.Hangar.Codex;
using UI.Hangar.Equipment;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using Cl2Rc_TryBuyEquipment = MMO.Client.Unity.Operations.Cl2Rc_TryBuyEquipment;
using Cl2Rc_TryToBuyGood = MMO.Client.Unity.Operations.Cl2Rc_TryToBuyGood;
using Cl2Rc_TryToBuyStock = MMO.Client.Unity.Operations.Cl2Rc_TryToBuyStock;
using Cl2Rc_TryToChangeSlot = MMO.Client.Unity.Operations.Cl2Rc_TryToChangeSlot;
using Cl2Rc_TryToRefreshItems = MMO.Client.Unity.Operations.Cl2Rc_TryToRefreshItems;

namespace Game.Tests
{
    /// <summary>
    /// The shop, the warehouse and equipment, and the codex, as their panels send and show them.
    /// </summary>
    [Collection("Rc")]
    public class ShopTests
    {
        /// <summary>
        /// The Guid in "N" form gives a login no other test uses; golds and money are set on the
        /// server's account before the login, so the client starts with them.
        /// </summary>
        private static Rc LogInNew(int golds, int money)
        {
            var account = RcServer.Connect().Lobby.AddAccount(Guid.NewGuid().ToString("N"), "pw");
            account.Golds = golds;
            account.Money = money;
            RcServer.LogIn(account.Login, "pw");
            var rc = RcClient.Instance.Rc;
            // Waited for, since the tests read rc.Items right after.
            RcServer.Await(done => Cl2Rc_TryToRefreshItems.SendRequest(rc, done));
            return rc;
        }

        /// <summary>
        /// The first good of the type; First throws if the static data has none.
        /// </summary>
        private static StaticData.goods Good(string type)
        {
            return StaticDb.Instance.goods.Values.First(g => g.type.Value == type);
        }

        [Fact]
        public void CoinsAndVipAreBoughtWithMoney()
        {
            var rc = LogInNew(0, 100);
            var coins = Good("coins");
            // From 0 golds and 100 money, buying coins gives count golds and leaves 100 minus
            // money_price.
            Assert.True(RcServer.Await(done => rc.TryBuyGold(coins.count.Value, done)).Response.m_bSuccess);
            Assert.Equal(coins.count.Value, rc.Golds);
            Assert.Equal(100 - coins.money_price.Value, rc.Money);

            var vip = Good("account");
            // A new account has no VIP; its expiry lies in the past.
            Assert.True(rc.VipExpires < DateTime.UtcNow);
            RcServer.Await(done => Cl2Rc_TryToBuyGood.SendRequest(rc, vip.id.Value, done));
            Assert.Equal(100 - coins.money_price.Value - vip.money_price.Value, rc.Money);
            // VIP runs count days from now; the lower bound allows a minute between the server
            // setting it and this check.
            Assert.InRange(rc.VipExpires, DateTime.UtcNow.AddDays(vip.count.Value).AddMinutes(-1), DateTime.UtcNow.AddDays(vip.count.Value));
        }

        [Fact]
        public void AStorePurchaseIsRefusedByTheServerAndStaysUnconfirmed()
        {
            var rc = LogInNew(0, 100);
            // The store layer is set up before a store approval is simulated.
            Utils.IAP.Instance.Init();
            var box = Good("money");

            // Pending: the store purchase is held until the server confirms it.
            Assert.Equal(PurchaseProcessingResult.Pending, UnityPurchasing.TestApprove(box.in_app_id.Value, "order", "token"));
            // Answers come in order: once a later request is answered, so is the purchase.
            RcServer.Await(done => Cl2Rc_TryToRefreshItems.SendRequest(rc, done));
            Assert.Equal(100, rc.Money);
            // The server refused, so the money stays 100 and the purchase stays pending.
            Assert.True(UnityPurchasing.TestIsPending(box.in_app_id.Value));
        }

        [Fact]
        public void AWarehouseItemIsBoughtForItsVehicleAndLoadsIntoASlot()
        {
            var rc = LogInNew(1000, 0);
            var item = rc.Items[0];
            // The equipment already in the first slot is bought again.
            int loaded = item.eq_slot1_type.Value;
            var entry = StaticDb.Instance.equipment_entry[loaded];
            RcServer.Await(done => Cl2Rc_TryBuyEquipment.SendRequest(rc, loaded, done));
            Assert.Equal(1000 - entry.price.Value, rc.Golds);
            // One buy adds a whole pack: the count equals pack_size.
            Assert.Equal(entry.pack_size.Value, rc.EquipmentCount(loaded));
            Assert.Equal(entry.price.Value, rc.EquipmentBuyInfo[item.vehicle_id.Value][loaded].m_price_soft);

            // Another entry of the same type, so it fits the same slot.
            var other = StaticDb.Instance.equipment_entry.Values.First(e => e.id.Value != loaded && e.type.Value == entry.type.Value);
            RcServer.Await(done => Cl2Rc_TryBuyEquipment.SendRequest(rc, other.id.Value, done));
            RcServer.Await(done => Cl2Rc_TryToChangeSlot.SendRequest(rc, StaticDb.Instance.set_type[2].name.Value, other.id.Value, 1, item.id.Value, done));
            // Slot 1 in the request shows up at index 0 of the vehicle's slot list.
            Assert.Equal(other.id.Value, rc.VehicleEquipmentSlots[item.id.Value][0]);
            Assert.Equal(other.id.Value, item.eq_slot1_type.Value);
            // The slot's count is refilled to the new entry's pack size.
            Assert.Equal(other.pack_size.Value, item.eq_slot1_count.Value);
        }

        /// <summary>
        /// An equipment slot's view in the buy state, as the equipment panel shows the slot for sale.
        /// </summary>
        private static EquipmentSlotView SlotForSale()
        {
            var slot = EngineLoop.Place<EquipmentSlotView>();
            // Puts the slot in the buy state, which the test then expects showing equipment to
            // turn off.
            slot.ShowBuy(false, 500);
            return slot;
        }

        [Fact]
        public void AnItemShownInASlotForSaleHidesItsBuyStateWithOrWithoutItsSlotsCount()
        {
            try
            {
                MainHangar.PlaceFactory();
                var slot = SlotForSale();
                // Without an item: the equipment content shows and the buy content hides.
                slot.ShowEquipment(EquipmentController.GetEquipment(1).m_equipments[0]);
                Assert.True(slot.m_equipmentContent.gameObject.activeSelf);
                Assert.False(slot.m_buyContent.gameObject.activeSelf);

                slot = SlotForSale();
                // With an item: its first slot holds 2, and slot index 0 is shown.
                var item = new StaticData.item { eq_slot1_count = new Sql2Cs.Variant<int>(2) };
                slot.ShowEquipment(EquipmentController.GetEquipment(1).m_equipments[0], item, 0);
                Assert.True(slot.m_equipmentContent.gameObject.activeSelf);
                Assert.False(slot.m_buyContent.gameObject.activeSelf);
            }
            finally
            {
                EngineLoop.Reset();
            }
        }

        [Fact]
        public void SlotsThatTheServerRefusesEndTheWait()
        {
            var rc = LogInNew(0, 0);
            var item = rc.Items[0];
            // The server no longer holds the vehicle, so it refuses its equipment slots.
            RcServer.Connect().Lobby.Find(rc.AccountId).Items.Clear();
            try
            {
                var slots = EngineLoop.Place<EquipmentSlotsView>();
                // FillSlots asks the server for the item's slots; after one tick the processing
                // indicator shows, and it must hide once the refusal arrives, or the wait times
                // out.
                slots.FillSlots(item);
                EngineLoop.Tick(0.02f);
                Assert.True(slots.m_processing.gameObject.activeSelf);
                // Each pump round ticks the engine loop so the view can react to the answer.
                RcServer.Pump(() => { EngineLoop.Tick(0.02f); return !slots.m_processing.gameObject.activeSelf; });
            }
            finally
            {
                EngineLoop.Reset();
            }
        }

        [Fact]
        public void TheCodexListsTheDefaultTabsEntries()
        {
            try
            {
                // Placed first, as entry names are read through LocalizedText.GetText.
                EngineLoop.Place<LocalizedText>();
                var codex = EngineLoop.Prefab<CodexController>();
                codex.m_codexTabViewPrefab = EngineLoop.Prefab<CodexTabView>();
                codex.m_codexViewEntryPrefab = EngineLoop.Prefab<CodexEntryView>();
                // Entries are created under this container, where they are looked up below.
                codex.m_entriesContainer = codex.m_entriesCanvasGroupContainer.transform;
                codex.gameObject.SetActive(false);
                EngineLoop.Activate(codex).FadeIn(null, null);
                // The engine loop runs on until the fade-in and the entry list are done.
                EngineLoop.Run(3, 0.05f);

                // Rows with empty name text are left out.
                var names = codex.m_entriesContainer.GetComponentsInChildren<CodexEntryView>().Select(view => view.m_name.text).Where(name => name != string.Empty);
                var world = StaticDb.Instance.codex_entry.Values.Where(row => row.group.Value == "world" && row.show_in_game.Value > 0);
                // Expected: entries of group "world" shown in game, translated and upper-cased, in
                // table order.
                Assert.Equal(world.Select(row => LocalizedText.GetText(row.name_key.Value).ToUpper()), names);
                Assert.NotEmpty(names);
            }
            finally
            {
                EngineLoop.Reset();
            }
        }

        [Fact]
        public void AnOfferThatTheServerRefusesShowsNoPurchase()
        {
            var rc = LogInNew(0, 100);
            var stock = StaticDb.Instance.stocks.Values.First();
            // Its vehicle bought once, the offer is refused.
            Assert.True(RcServer.Await(done => Cl2Rc_TryToBuyStock.SendRequest(rc, stock.id.Value, done)).Response.m_success);
            try
            {
                MainHangar.PlaceFactory();
                EngineLoop.Place<StocksManager>();
                DailyTests.PlaceUi();
                var shop = EngineLoop.Prefab<ShopPanel>();
                shop.m_buyResultPrefab = EngineLoop.Prefab<BuyResultView>().gameObject;
                var card = EngineLoop.Place<ShopGoodView>();
                card.SetView(shop, stock, 0);

                card.m_buyButton.onClick.Invoke();
                // Answers come in order: once a later request is answered, so is the purchase.
                RcServer.Await(done => Cl2Rc_TryToRefreshItems.SendRequest(rc, done));
                EngineLoop.Tick(0.02f);
                // No BuyResultView exists, so the refused offer showed no result.
                Assert.Null(UnityEngine.Object.FindObjectOfType<BuyResultView>());
            }
            finally
            {
                EngineLoop.Reset();
            }
        }

        [Fact]
        public void CoinsShortOfMoneyShowTheLackDialogAndBuyNothing()
        {
            var rc = LogInNew(0, 0);
            try
            {
                EngineLoop.Place<Canvas>();
                var ui = EngineLoop.Prefab<UIManager>();
                ui.m_modalWindowPrefab = Program.ModalWindowPrefab();
                ui.m_lackOfGameCurrency = EngineLoop.Prefab<GameCurrencyInfo>().gameObject;
                EngineLoop.Activate(ui);
                var shop = EngineLoop.Prefab<ShopPanel>();
                shop.m_coinsIcons = new Sprite[3];
                var card = EngineLoop.Place<ShopGoodView>();
                var coins = Good("coins");
                card.SetView(shop, coins);

                card.m_buyButton.onClick.Invoke();
                EngineLoop.Tick(0.02f);
                // The lack dialog shows the needed amount as " / " followed by the money price.
                Assert.Equal(" / " + coins.money_price.Value, UnityEngine.Object.FindObjectOfType<GameCurrencyInfo>().m_needCount.text);
                // Answers come in order: once a later request is answered, so would a purchase be.
                RcServer.Await(done => Cl2Rc_TryToRefreshItems.SendRequest(rc, done));
                // Golds are still 0: nothing was bought.
                Assert.Equal(0, rc.Golds);

                // Its window, used again by a dialog without buttons, hides the lack dialog's.
                var window = UnityEngine.Object.FindObjectOfType<ModalWindow>();
                // Closed with No, then one frame lets it close before the window is reused.
                window.m_noButton.onClick.Invoke();
                EngineLoop.Run(1, 0.05f);
                ui.ShowDialog("PURCHASE");
                Assert.True(window.isActiveAndEnabled);
                // The reused window shows neither an OK nor a No button.
                Assert.False(window.m_okayButton.gameObject.activeInHierarchy || window.m_noButton.gameObject.activeInHierarchy);
            }
            finally
            {
                EngineLoop.Reset();
            }
        }
    }
}
