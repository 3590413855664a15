// The engine's part for scene "MainHangar": its root scripts as the code finds them, the prefabs
// whose component the code looks up, and the hangar dialogs that the Start scene's UIManager holds.
using System.Linq;
using LevelObjects;
using UI;
using UI.Arsenal;
using UI.Buttons;
using UI.Hangar.Codex;
using UI.Hangar.Collections;
using UI.Hangar.Equipment;
using UI.Hangar.Warehouse;
using UI.Navigation;
using UI.StarterPacks;
using UnityEngine;
using UnityEngine.UI;

public static class MainHangar
{
    /// <summary>
    /// The "ObjectsFactory" resource: a blank tank model for each vehicle of the data, by id, with
    /// the vehicle's name on it in place of its art.
    /// </summary>
    public static void PlaceFactory()
    {
        var factory = ScriptableObject.CreateInstance<Factory>();
        int count = 0;
        foreach (var id in StaticDb.Instance.vehicle.Keys)
            count = System.Math.Max(count, (int)id + 1);
        factory.m_tanks = new TankView[count];
        foreach (var vehicle in StaticDb.Instance.vehicle.Values)
        {
            var tank = EngineLoop.Prefab<TankView>();
            tank.gameObject.AddComponent<Text>().text = "tank " + vehicle.name.Value;
            factory.m_tanks[vehicle.id.Value] = tank;
        }
        factory.m_tanks[0] = factory.m_tanks[0] ?? factory.m_tanks[1];
        EngineLoop.AddResource("ObjectsFactory", factory);
    }

    /// <summary>
    /// UIManager's hangar dialogs: the lack-of-currency dialog and the upgrade notice.
    /// </summary>
    public static void PlaceDialogs(UIManager ui)
    {
        ui.m_lackOfGameCurrency = EngineLoop.Prefab<GameCurrencyInfo>().gameObject;
        ui.m_upgradeNotification = EngineLoop.Prefab<UpgradeNotificationInfo>().gameObject;
    }

    public static void Place()
    {
        var navigation = EngineLoop.Prefab<NavigationController>();
        navigation.m_panels = new[]
        {
            PlaceVehiclesPanel(),
            PlaceShopPanel(),
            PlaceEquipmentPanel(),
            PlaceWarehousePanel(),
            PlaceCodexPanel(),
            PlaceAccountPanel(),
        };
        var changer = EngineLoop.Prefab<VehicleChanger>();
        changer.gameObject.AddComponent<Animator>();
        var hangar = EngineLoop.Prefab<HangarController>();
        hangar.gameObject.AddComponent<Canvas>();
        hangar.m_navigationController = EngineLoop.Activate(navigation);
        hangar.m_vehicleChanger = EngineLoop.Activate(changer);
        EngineLoop.Activate(hangar);

        var screen = EngineLoop.Prefab<SelectCharacterScreen>();
        screen.m_showAds = EngineLoop.Prefab<ShowAdsBtn>();
        screen.m_orbitController = EngineLoop.Prefab<OrbitController>();
        screen.m_rewardDlg = EngineLoop.Prefab<RewardDlg>();
        screen.m_migrateWindowPrefab = EngineLoop.Prefab<MigrateWindow>();
        screen.m_warehouseNeedToBuyEquipmentPrefab = EngineLoop.Prefab<WarehouseNeedToBuyEquipment>();
        screen.m_buyGoldsDlgPref = EngineLoop.Prefab<BuyCoinsDlg>();
        EngineLoop.Activate(screen);

        var list = EngineLoop.Place<VehicleList>();
        list.m_root = screen;
        EngineLoop.Place<InfoBar>();
        Gold(false);
        Gold(true);

        var slots = EngineLoop.Place<VehicleSlotsView>();
        var slot = EngineLoop.Prefab<VehicleSlotView>();
        slot.gameObject.AddComponent<CanvasGroup>();
        var vehicleButton = Holder(slot, "Vehicle");
        vehicleButton.gameObject.AddComponent<Button>();
        slot.m_vehicleContent.SetParent(vehicleButton, false);
        slot.m_emptyContent.gameObject.AddComponent<Button>();
        Program.Label(slot.m_emptyContent, "SLOT.EMPTY");
        slot.m_emptyContent.gameObject.SetActive(false);
        slot.m_priceText.transform.SetParent(slot.m_buyContent, false);
        slot.m_selectContent.gameObject.AddComponent<Text>().text = "selected";
        slot.m_selectContent.gameObject.SetActive(false);
        slot.m_vehicleInfoView = EngineLoop.Prefab<VehicleInfoShortView>().gameObject;
        slots.m_slotPrefab = slot.gameObject;

        var buy = EngineLoop.Prefab<BuyVehicleDlg>();
        buy.m_root = screen;
        buy.m_pivots = new Transform[3];
        buy.m_thimble = new Transform[3];
        for (int i = 0; i < 3; ++i)
        {
            int cup = i + 1;
            buy.m_pivots[i] = Holder(buy, "Pivot" + cup);
            var thimble = Child<Thimble>(buy, "Thimble" + cup);
            thimble.onClick.AddListener(() => buy.OnSelect(cup));
            buy.m_thimble[i] = thimble.transform;
        }
        EngineLoop.Activate(buy);
        var bonus = EngineLoop.Prefab<CollectionBonusController>();
        bonus.m_collectionBonus.gameObject.AddComponent<Button>();
        bonus.m_collectionInfoPrefab = EngineLoop.Prefab<CollectionDoneInfo>();
        EngineLoop.Activate(bonus);

        // Shop, equipment, warehouse and codex: the stock art of the starter packs, the starter
        // pack button with its timer and dialog, the offer after battles, the equipment buy info.
        Factory.Instance.m_stocksSprites = StaticDb.Instance.starter_pack.Keys.Select(id => new SpriteDict { id = (int)id, sprite = Art("stock" + id) }).ToArray();
        var starter = EngineLoop.Prefab<StarterPackController>();
        starter.m_starterPackButton.gameObject.AddComponent<Button>();
        starter.m_timerText.transform.SetParent(starter.m_starterPackButton, false);
        starter.m_windowPrefab = StarterPackDialog();
        EngineLoop.Activate(starter);
        var stocks = EngineLoop.Prefab<StocksController>();
        stocks.m_windowPrefab = starter.m_windowPrefab;
        EngineLoop.Activate(stocks);
        var buyInfo = EngineLoop.Prefab<EquipBuyInfoButton>();
        buyInfo.gameObject.AddComponent<Button>();
        buyInfo.buyInfoContentDialog = EngineLoop.Prefab<EquipmentBuyInfoContent>();
        buyInfo.buyInfoContentDialog.prefabVehicleInfo = EngineLoop.Prefab<EquipmentBuyVehicleInfoItem>();
        buyInfo.buyInfoContentDialog.softCurrency.transform.SetParent(buyInfo.buyInfoContentDialog.softView, false);
        buyInfo.buyInfoContentDialog.hardCurrency.transform.SetParent(buyInfo.buyInfoContentDialog.hardView, false);
        var boughtEquipment = EngineLoop.Prefab<EquipmentBuyInfoItem>();
        boughtEquipment.EquipmentImage.transform.SetParent(Holder(boughtEquipment, "Background"), false);
        boughtEquipment.EquipmentImage.transform.parent.gameObject.AddComponent<Image>();
        buyInfo.buyInfoContentDialog.prefabEquipmentInfo = boughtEquipment;
        EngineLoop.Activate(buyInfo);
    }

    /// <summary>
    /// The vehicle catalogue, "vehicles": a tab by vehicle group, a card by vehicle, and the
    /// vehicle's info dialog.
    /// </summary>
    private static NavigationController.PanelInfo PlaceVehiclesPanel()
    {
        var panel = EngineLoop.Prefab<VehicleLevelListContoller>();
        panel.m_vehicleContainer.gameObject.AddComponent<CanvasGroup>();

        var tab = (Button)EngineLoop.Prefab(typeof(Button));
        Child<Text>(tab, "Name");
        Child<Image>(tab, "Selected");
        panel.m_tabPrefab = tab.gameObject;

        var card = EngineLoop.Prefab<VehicleLevelGroupInfoView>();
        card.m_priceContent.gameObject.AddComponent<Button>();
        card.m_selectedContent.gameObject.SetActive(false);
        card.m_lockedContainer.gameObject.SetActive(false);
        card.m_lockedLevelContainer.gameObject.SetActive(false);
        panel.m_vehicleInfoPrefab = card.gameObject;

        var info = EngineLoop.Prefab<VehicleInfoView>();
        info.m_armor = Child<CharacteristicView>(info, "Armor");
        info.m_damage = Child<CharacteristicView>(info, "Damage");
        info.m_attackSpeed = Child<CharacteristicView>(info, "AttackSpeed");
        info.m_velocity = Child<CharacteristicView>(info, "Velocity");
        Program.Label(info.m_loadButton.transform, "BUTTON.LOAD");
        info.m_descriptionText.transform.SetParent(Holder(info, "Description"), false);
        panel.m_tankInfoPrefab = info.gameObject;

        return Panel("vehicles", panel, "VEHICLES");
    }

    private static NavigationController.PanelInfo Panel(string name, Component panel, string headerKey)
    {
        panel.gameObject.SetActive(false);
        EngineLoop.Activate(panel);
        return new NavigationController.PanelInfo { m_name = name, m_panel = panel.gameObject, m_headerKey = headerKey };
    }

    /// <summary>
    /// A child of a template, with its fields filled as a prefab's are.
    /// </summary>
    private static T Child<T>(Component parent, string name) where T : Component
    {
        var child = (T)EngineLoop.Prefab(typeof(T));
        child.name = name;
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    /// <summary>
    /// A blank child of a template, holding other children.
    /// </summary>
    private static Transform Holder(Component parent, string name)
    {
        var holder = new GameObject(name).transform;
        holder.SetParent(parent.transform, false);
        return holder;
    }

    private static void Gold(bool money)
    {
        var gold = EngineLoop.Prefab<GoldView>();
        gold.m_bIsMoney = money;
        gold.gameObject.AddComponent<Text>();
        EngineLoop.Activate(gold);
    }

    /// <summary>
    /// The shop, "shop": a card template for goods and offers, one for starter packs, the
    /// purchase result and the starter pack dialog, with the icons of each tier.
    /// </summary>
    private static NavigationController.PanelInfo PlaceShopPanel()
    {
        var panel = EngineLoop.Prefab<ShopPanel>();
        var good = EngineLoop.Prefab<ShopGoodView>();
        var count = Holder(good, "Count");
        good.m_coinsContainer.SetParent(count, false);
        good.m_moneyContainer.SetParent(count, false);
        good.m_coinsCountText.transform.SetParent(good.m_coinsContainer, false);
        good.m_moneyCountText.transform.SetParent(good.m_moneyContainer, false);
        good.m_realPriceText.transform.SetParent(good.m_realPriceContainer, false);
        good.m_moneyPriceText.transform.SetParent(good.m_moneyPriceContainer, false);
        good.m_stockProfitText.transform.SetParent(good.m_stockProfitContainer, false);
        good.m_stockTimeLeftText.transform.SetParent(good.m_stockTimeLeftContainer, false);
        good.m_stockProfitContainer.gameObject.SetActive(false);
        good.m_stockTimeLeftContainer.gameObject.SetActive(false);
        Program.Label(good.m_buyButton.transform, "LABEL.BUY");
        panel.m_goodViewPrefab = good;

        var pack = EngineLoop.Prefab<ShopPackView>();
        pack.m_realPriceText.transform.SetParent(pack.m_realPriceContainer, false);
        pack.m_stockTimeLeftText.transform.SetParent(pack.m_stockTimeLeftContainer, false);
        Program.Label(pack.m_buyButton.transform, "LABEL.BUY");
        panel.m_packViewPrefab = pack;

        panel.m_buyResultPrefab = EngineLoop.Prefab<BuyResultView>().gameObject;
        panel.m_windowPrefab = StarterPackDialog();
        panel.m_coinsIcons = Icons("coins1", "coins2", "coins3");
        panel.m_moneyIcons = Icons("money1", "money2", "money3");
        panel.m_vipIcons = Icons("vip");
        return Panel("shop", panel, "SHOP");
    }

    /// <summary>
    /// The starter pack dialog: its item images (one shows the pack's art) and the link to the
    /// shop's offers.
    /// </summary>
    private static StarterPackInfo StarterPackDialog()
    {
        var info = EngineLoop.Prefab<StarterPackInfo>();
        info.gameObject.AddComponent<ModalWindowMember>();
        for (int i = 1; i <= 3; ++i)
            Child<Image>(info.m_itemsContainer, "Item" + i).gameObject.AddComponent<LayoutElement>();
        info.m_coinsIcons = Icons("coins1", "coins2", "coins3");
        info.m_moneyIcons = Icons("money1", "money2", "money3");
        info.m_vipIcons = Icons("vip");
        return info;
    }

    /// <summary>
    /// The current vehicle's equipment, "equipment": a card per equipment of its set, the
    /// equipment dialog with its load and unload buttons, and the four equipment slots.
    /// </summary>
    private static NavigationController.PanelInfo PlaceEquipmentPanel()
    {
        var panel = EngineLoop.Prefab<EquipmentController>();
        panel.m_equipmentViewPrefab = EngineLoop.Prefab<EquipmentView>();

        var info = EngineLoop.Prefab<EquipmentInfoView>();
        info.priceSoft.transform.SetParent(Holder(info.priceContainer, "Soft"), false);
        info.priceHard.transform.SetParent(Holder(info.priceContainer, "Hard"), false);
        Program.Label(info.m_buyandloadButton.transform, "BUTTON.LOAD");
        Program.Label(info.m_sellunloadButton.transform, "BUTTON.UNLOAD");
        panel.m_equipmentInfoViewPrefab = info;

        var slots = Child<EquipmentSlotsView>(panel, "Slots");
        var slot = EngineLoop.Prefab<EquipmentSlotView>();
        slot.m_equipmentContent.gameObject.AddComponent<Button>();
        slot.m_emptyContent.gameObject.AddComponent<Button>();
        slot.m_priceText.transform.SetParent(slot.m_buyContent, false);
        slot.m_equipmentCount.transform.SetParent(slot.m_equipmentContent, false);
        Program.Label(slot.m_emptyContent, "SLOT.EMPTY");
        slot.m_selectContent.gameObject.AddComponent<Text>().text = "selected";
        foreach (var content in new[] { slot.m_buyContent, slot.m_equipmentContent, slot.m_emptyContent, slot.m_lockedContent, slot.m_selectContent })
            content.gameObject.SetActive(false);
        slots.m_slotPrefab = slot;
        slots.m_warehouseNeedToBuyEquipmentPrefab = EngineLoop.Prefab<WarehouseNeedToBuyEquipment>();
        panel.m_slots = slots;
        return Panel("equipment", panel, "EQUIP");
    }

    /// <summary>
    /// The warehouse, "warehouse": a tab per equipment group, the four filter borders, an entry
    /// per equipment and its info dialog with the buy button.
    /// </summary>
    private static NavigationController.PanelInfo PlaceWarehousePanel()
    {
        var panel = EngineLoop.Prefab<WarehouseController>();
        panel.m_equipmentContainer.gameObject.AddComponent<CanvasGroup>();
        panel.m_filterBorders = new[] { "Ammo", "Bonus", "Special", "Custom" }.Select(name => Child<Image>(panel, name)).ToArray();
        panel.m_tabPrefab = EngineLoop.Prefab<TabView>();

        var entry = EngineLoop.Prefab<WarehouseEquipmentEntryView>();
        var info = EngineLoop.Prefab<WarehouseEquipmentInfo>();
        var buy = EngineLoop.Prefab<BuyButton>();
        buy.m_buyText.transform.SetParent(buy.m_button.transform, false);
        info.m_buyButtonPrefab = buy;
        entry.m_windowInfoPrefab = info;
        panel.m_entryViewPrefab = entry;
        return Panel("warehouse", panel, "SHOP.CATEGORY.STORAGE");
    }

    /// <summary>
    /// The codex, "codex": a tab per entry group, an entry card with its art and the window
    /// that an entry opens.
    /// </summary>
    private static NavigationController.PanelInfo PlaceCodexPanel()
    {
        var panel = EngineLoop.Prefab<CodexController>();
        panel.m_codexTabViewPrefab = EngineLoop.Prefab<CodexTabView>();
        panel.m_codexViewEntryPrefab = EngineLoop.Prefab<CodexEntryView>();
        panel.m_codexWindowPrefab = EngineLoop.Prefab<CodexWindow>();
        panel.m_entriesContainer = panel.m_entriesCanvasGroupContainer.transform;
        panel.m_entrySprites = Icons(StaticDb.Instance.codex_entry.Values.Select(row => row.icon.Value).Distinct().ToArray());
        return Panel("codex", panel, "CODEX");
    }

    /// <summary>
    /// The account panel, "account": its name, level and account type (VIP or not).
    /// </summary>
    private static NavigationController.PanelInfo PlaceAccountPanel()
    {
        return Panel("account", EngineLoop.Prefab<AccountMainInfoView>(), "ACCOUNT");
    }

    /// <summary>
    /// Blank art, named as the code looks it up.
    /// </summary>
    private static Sprite[] Icons(params string[] names)
    {
        return names.Select(name => Art(name)).ToArray();
    }

    private static Sprite Art(string name)
    {
        var sprite = Sprite.Create(null, new Rect(), Vector2.zero);
        sprite.name = name;
        return sprite;
    }
}
