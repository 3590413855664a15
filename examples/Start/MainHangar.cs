// The engine's part for scene "MainHangar": its root scripts as the code finds them, the prefabs
// whose component the code looks up, and the hangar dialogs that the Start scene's UIManager holds.
using System.Linq;
using Assets.Scripts.UI;
using LevelObjects;
using MMO.Common.Operations;
using UI;
using UI.Animations;
using UI.Arsenal;
using UI.Buttons;
using UI.Controls;
using UI.DailyRewards;
using UI.Group;
using UI.Hangar;
using UI.Hangar.Codex;
using UI.Hangar.Collections;
using UI.Hangar.Equipment;
using UI.Hangar.Warehouse;
using UI.Navigation;
using UI.Rating;
using UI.Social;
using UI.Social.Chat;
using UI.Social.Friends;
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
        ui.m_upgradeNotification.GetComponent<UpgradeNotificationInfo>().m_upgradeSprites = Program.Sprites(4);
    }

    public static void Place()
    {
        var navigation = EngineLoop.Prefab<NavigationController>();
        navigation.m_panels = new[]
        {
            PlaceVehiclesPanel(),
            PlaceCollectionsPanel(),
            PlaceUpgradesPanel(),
            PlaceTasksPanel(),
            PlaceShopPanel(),
            PlaceEquipmentPanel(),
            PlaceWarehousePanel(),
            PlaceCodexPanel(),
            PlaceSocialPanel(),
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
        screen.m_showAds = Under<ShowAdsBtn>(screen.transform);
        screen.m_orbitController = Orbit(screen.m_hangarCamera, changer.m_spawnPoint, hangar.transform);
        screen.m_rewardDlg = Under<RewardDlg>(screen.transform);
        screen.m_migrateWindowPrefab = EngineLoop.Prefab<MigrateWindow>();
        screen.m_warehouseNeedToBuyEquipmentPrefab = NeedToBuyEquipment();
        screen.m_buyGoldsDlgPref = EngineLoop.Prefab<BuyCoinsDlg>();
        EngineLoop.Activate(screen);

        // The current vehicle's equipment at a glance: a background, icon and count per slot.
        var summary = EngineLoop.Prefab<EquipmentSlotsInfoView>();
        summary.m_backgroundsSlots = Enumerable.Range(0, 4).Select(i => Under<Image>(summary.transform)).ToArray();
        summary.m_iconsSlots = summary.m_backgroundsSlots.Select(background => Under<Image>(background.transform)).ToArray();
        summary.m_countsSlots = summary.m_backgroundsSlots.Select(background => Under<Text>(background.transform)).ToArray();
        EngineLoop.Activate(summary);

        var list = EngineLoop.Place<VehicleList>();
        list.m_root = screen;
        EngineLoop.Place<InfoBar>();
        Gold(false);
        Gold(true);

        var slots = EngineLoop.Place<VehicleSlotsView>();
        var slot = EngineLoop.Prefab<VehicleSlotView>();
        slot.gameObject.AddComponent<CanvasGroup>();
        var vehicleButton = Program.Child("Vehicle", slot.transform);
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
            buy.m_pivots[i] = Program.Child("Pivot" + cup, buy.transform);
            var thimble = Under<Thimble>(buy.transform);
            thimble.onClick.AddListener(() => buy.OnSelect(cup));
            buy.m_thimble[i] = thimble.transform;
        }
        EngineLoop.Activate(buy);
        var bonus = EngineLoop.Prefab<CollectionBonusController>();
        bonus.m_collectionBonus.gameObject.AddComponent<Button>();
        bonus.m_collectionInfoPrefab = EngineLoop.Prefab<CollectionDoneInfo>();
        EngineLoop.Activate(bonus);

        // Daily gifts, tasks, the week event, level-up, tutorial, ads and sharing.
        hangar.m_dailyRewardsPrefab = DailyRewardsPrefab();
        Informer<EverydayBonusInformer>("GIFT.DAILY", "GIFT.READY").onClick.AddListener(hangar.OnOpenDailyRewards);
        Informer<EverydayTasksInformer>("TASKS", "TASK.NOT_DONE").onClick.AddListener(() => hangar.OpenPanel("tasks"));
        PlaceWeekEvent(hangar, list);
        EngineLoop.Place<LevelUpViewController>().m_viewPrefab = EngineLoop.Prefab<LevelUpView>();
        var tutorial = EngineLoop.Prefab<TutorialPanel>();
        foreach (var lesson in StaticDb.Instance.tutorials.Values)
        {
            var view = Under<TutorialLesson>(tutorial.content);
            view.id = lesson.prefabid.Value;
            Program.Label(view.transform, "TUTORIAL.LESSON_" + lesson.prefabid.Value);
        }
        EngineLoop.Activate(tutorial);
        Program.Label(screen.m_showAds.transform, "ADS.SHOW");
        Program.Label(screen.m_rewardDlg.m_openBtn.transform, "GIFT.OPEN");
        Program.Label(screen.m_rewardDlg.m_closeDlgBtn.transform, "LABEL.OK");
        screen.m_rewardDlg.m_closeDlgBtn.onClick.AddListener(screen.OnCloseRewardDlg);
        screen.m_rewardDlg.gameObject.SetActive(false);
        var ads = EngineLoop.Prefab<AdsController>();
        Move(ads.m_adsButton, ads.m_stepsContainer);
        Program.Label(ads.m_adsButton, "ADS.CHAIN");
        ads.m_stepPrefab = EngineLoop.Prefab<AdsViewButton>();
        EngineLoop.Activate(ads);
        var share = EngineLoop.Prefab<SharedBtn>();
        share.gameObject.AddComponent<Button>();
        Program.Label(share.transform, "SHARE");
        EngineLoop.Activate(share);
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
        boughtEquipment.EquipmentImage.transform.SetParent(Program.Child("Background", boughtEquipment.transform), false);
        boughtEquipment.EquipmentImage.transform.parent.gameObject.AddComponent<Image>();
        buyInfo.buyInfoContentDialog.prefabEquipmentInfo = boughtEquipment;
        EngineLoop.Activate(buyInfo);
        // Social: the friend and group requests, the group, the hangar's options dialog.
        EngineLoop.Place<SocialController>();
        PlaceGroup();
        screen.m_optionsDlgPref = UIManager.Instance().m_options.transform;
    }

    /// <summary>
    /// The hangar camera's orbit around the stage's tank, turned and zoomed by touches on the
    /// panel over the stage; the camera starts behind the tank, looking down at it.
    /// </summary>
    private static OrbitController Orbit(Camera camera, Transform tank, Transform canvas)
    {
        var orbit = camera.gameObject.AddComponent<OrbitController>();
        orbit._target = tank;
        orbit.m_touchablePanel = Under<TouchablePanel>(canvas);
        orbit.m_rotateYContains = new Vector2(5.0f, 60.0f);
        orbit.m_zoomContains = new Vector2(10.0f, 30.0f);
        camera.transform.rotation = Quaternion.Euler(20.0f, 0.0f, 0.0f);
        camera.transform.position = tank.position + camera.transform.rotation * new Vector3(0.0f, 0.0f, -orbit._distance);
        return orbit;
    }

    /// <summary>
    /// The dialog of the equipment missing before a fight: a row per item with its counts.
    /// </summary>
    private static WarehouseNeedToBuyEquipment NeedToBuyEquipment()
    {
        var dialog = EngineLoop.Prefab<WarehouseNeedToBuyEquipment>();
        dialog.m_missedEquipmentPrefab = EngineLoop.Prefab<MissedEquipmentView>();
        return dialog;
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
        Under<Text>(tab.transform);
        Under<Image>(tab.transform);
        panel.m_tabPrefab = tab.gameObject;

        panel.m_vehicleInfoPrefab = VehicleCard<VehicleLevelGroupInfoView>().gameObject;

        panel.m_tankInfoPrefab = VehicleInfo().gameObject;

        return Panel("vehicles", panel, "VEHICLES");
    }

    private static NavigationController.PanelInfo Panel(string name, Component panel, string headerKey)
    {
        Inactive(panel);
        return new NavigationController.PanelInfo { m_name = name, m_panel = panel.gameObject, m_headerKey = headerKey };
    }

    private static void Gold(bool money)
    {
        var gold = EngineLoop.Prefab<GoldView>();
        gold.m_bIsMoney = money;
        gold.gameObject.AddComponent<Text>();
        EngineLoop.Activate(gold);
    }

    /// <summary>
    /// The collections panel, by the name the vehicle panel leads back to: its tab and title items,
    /// and the collection view that a title opens, with a template for each collection of the data
    /// (its slots named as the data's slots strings), the vehicle entry and the dialogs it shows.
    /// </summary>
    public static NavigationController.PanelInfo PlaceCollectionsPanel()
    {
        var view = EngineLoop.Prefab<CollectionViewContoller>();
        view.m_deepPanel = Under<DeepPanel>(view.transform);
        view.m_slotsCanvasGroup.gameObject.AddComponent<ScrollRect>();
        view.m_vehiclePrefab = VehicleCard<CollectionEntryView>();
        view.m_tankInfoPrefab = VehicleInfo();
        view.m_collectionInfoPrefab = EngineLoop.Prefab<CollectionInfoView>();
        view.m_collectionInfoPrefab.m_redBonus = BonusInfo(view.m_collectionInfoPrefab.transform);
        view.m_collectionInfoPrefab.m_blueBonus = BonusInfo(view.m_collectionInfoPrefab.transform);
        view.m_collectionInfoPrefab.m_greenBonus = BonusInfo(view.m_collectionInfoPrefab.transform);
        view.m_collectionTemplates = StaticDb.Instance.vehicle_collections.Values.GroupBy(row => row.collection_id.Value).Select(rows =>
        {
            var keeper = EngineLoop.Prefab<CollectionKeeper>();
            keeper.name = rows.Key.ToString();
            keeper.m_slots = rows.SelectMany(row => row.slots.Value.Split(';')).Distinct().Select(slot => Program.Child(slot, keeper.transform)).ToArray();
            return keeper;
        }).ToArray();
        Inactive(view);

        var panel = EngineLoop.Prefab<CollectionsController>();
        panel.m_tabPrefab = EngineLoop.Prefab<TabView>().gameObject;
        var title = EngineLoop.Prefab<CollectionTitleView>();
        Move(title.m_normalContainer, title.m_collectionIcon, title.m_collectionName, title.m_representationVehicleIcon);
        title.m_wipContainer.gameObject.SetActive(false);
        panel.m_collectionPrefab = title.gameObject;
        panel.m_collectionContainer = panel.m_collectionCanvasGroupContainer.transform;
        panel.m_collectionViewController = view;
        return Panel("collections", panel, "COLLECTIONS");
    }

    /// <summary>
    /// The upgrades panel, opened by NavigationController.OnUpgradeButton: the four elements that
    /// slide in (named as the code keeps their hidden places), the vehicle's stats, the upgrade
    /// view, a button for each upgrade type and the running upgrade's dialog.
    /// </summary>
    public static NavigationController.PanelInfo PlaceUpgradesPanel()
    {
        var panel = EngineLoop.Prefab<UpgradesController>();
        var elements = new[] { "ChangeTankPanel", "Chracteristics", "Upgrade", "Footer" }.Select(name => Program.Child(name, panel.transform)).ToArray();
        panel.m_mainScreenElements = panel.gameObject.AddComponent<ToggleContainer>();
        panel.m_mainScreenElements.m_objects = elements.Select(element => element.gameObject).ToArray();

        panel.m_tankInfoView = Under<TankInfoView>(elements[1]);
        panel.m_tankInfoView.m_armor = Under<CharacteristicView>(elements[1]);
        panel.m_tankInfoView.m_damage = Under<CharacteristicView>(elements[1]);
        panel.m_tankInfoView.m_attackSpeed = Under<CharacteristicView>(elements[1]);
        panel.m_tankInfoView.m_velocity = Under<CharacteristicView>(elements[1]);

        var info = panel.m_upgradeInfoView = Under<UpgradeInfoView>(elements[2]);
        Move(info.m_buttonStartUpgrade.transform, info.m_iconPrice, info.m_startPrice);
        Move(info.m_startContent, info.m_buttonStartUpgrade, info.m_startTime);
        Move(info.m_buttonAccelerateUpgrade.transform, info.m_acceleratePrice);
        Move(info.m_progressContent, info.m_buttonAccelerateUpgrade, info.m_progressTime);
        info.m_upgradeIcons = Program.Sprites(4);
        info.m_priceIcons = Program.Sprites(2);

        panel.m_upgradeButtons = new[] { EUpgradeType.eARMOR, EUpgradeType.eCANNON, EUpgradeType.eTOWER, EUpgradeType.eENGINE }.Select(type =>
        {
            var button = Under<UpgradeButton>(elements[3]);
            button.m_eType = type;
            return button;
        }).ToArray();

        var current = EngineLoop.Prefab<CurrentUpgradeInfoView>();
        Move(current.m_accelerateButton.transform, current.m_acceleratePrice);
        panel.m_currentUpgradeModal = current.gameObject;
        panel.m_upgradeSprites = Program.Sprites(4);
        return Panel("upgrades", panel, "UPGRADES");
    }

    /// <summary>
    /// A panel of the scene that stays inactive until it is opened.
    /// </summary>
    private static void Inactive(Component panel)
    {
        panel.gameObject.SetActive(false);
        EngineLoop.Activate(panel);
    }

    private static T Under<T>(Transform parent) where T : Component
    {
        var script = EngineLoop.Prefab<T>();
        script.transform.SetParent(parent, false);
        return script;
    }

    private static void Move(Transform parent, params Component[] children)
    {
        foreach (var child in children)
            child.transform.SetParent(parent, false);
    }

    /// <summary>
    /// A vehicle's card: the normal, locked and locked-level parts, the price and the selected mark.
    /// </summary>
    private static T VehicleCard<T>() where T : VehicleLevelGroupInfoView
    {
        var entry = EngineLoop.Prefab<T>();
        entry.m_priceContent.gameObject.AddComponent<Button>();
        Move(entry.m_normalContainer, entry.m_normalNameText, entry.m_normalLevelText, entry.m_classIcon, entry.m_vehicleIcon);
        Move(entry.m_lockedContainer, entry.m_lockedNameText);
        Move(entry.m_lockedLevelContainer, entry.m_lockedLevelText);
        Move(entry.m_priceContent, entry.m_coinsIcon, entry.m_moneyIcon, entry.m_priceText);
        Move(entry.m_infoButton.transform, entry.m_infoIcon);
        entry.m_lockedContainer.gameObject.SetActive(false);
        entry.m_lockedLevelContainer.gameObject.SetActive(false);
        entry.m_selectedContent.gameObject.AddComponent<Text>().text = "selected";
        entry.m_selectedContent.gameObject.SetActive(false);
        return entry;
    }

    /// <summary>
    /// The bonus of one colour: a row for each stat, its name and its value.
    /// </summary>
    private static CollectionBonusInfoView BonusInfo(Transform parent)
    {
        var bonus = Under<CollectionBonusInfoView>(parent);
        Program.Label(bonus.m_armorContainer, "UPGRADE_NAME_eARMOR");
        Program.Label(bonus.m_damageContainer, "UPGRADE_NAME_eCANNON");
        Program.Label(bonus.m_attackSpeedContainer, "UPGRADE_NAME_eTOWER");
        Program.Label(bonus.m_velocityContainer, "UPGRADE_NAME_eENGINE");
        Move(bonus.m_armorContainer, bonus.m_armorValue);
        Move(bonus.m_damageContainer, bonus.m_damageValue);
        Move(bonus.m_attackSpeedContainer, bonus.m_attackSpeedValue);
        Move(bonus.m_velocityContainer, bonus.m_velocityValue);
        return bonus;
    }

    /// <summary>
    /// The vehicle dialog: its stats, and the description in a part of its own that hides when empty.
    /// </summary>
    private static VehicleInfoView VehicleInfo()
    {
        var info = EngineLoop.Prefab<VehicleInfoView>();
        Move(Program.Child("Description", info.transform), info.m_descriptionText);
        Program.Label(info.m_loadButton.transform, "BUTTON.LOAD");
        Move(info.m_priceButton.transform, info.m_coinsIcon, info.m_cubesIcon, info.m_priceText);
        info.m_armor = Under<CharacteristicView>(info.transform);
        info.m_damage = Under<CharacteristicView>(info.transform);
        info.m_attackSpeed = Under<CharacteristicView>(info.transform);
        info.m_velocity = Under<CharacteristicView>(info.transform);
        return info;
    }

    /// <summary>
    /// The shop, "shop": a card template for goods and offers, one for starter packs, the
    /// purchase result and the starter pack dialog, with the icons of each tier.
    /// </summary>
    private static NavigationController.PanelInfo PlaceShopPanel()
    {
        var panel = EngineLoop.Prefab<ShopPanel>();
        var good = EngineLoop.Prefab<ShopGoodView>();
        var count = Program.Child("Count", good.transform);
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
            Under<Image>(info.m_itemsContainer.transform).gameObject.AddComponent<LayoutElement>();
        info.m_coinsIcons = Icons("coins1", "coins2", "coins3");
        info.m_moneyIcons = Icons("money1", "money2", "money3");
        info.m_vipIcons = Icons("vip");
        return info;
    }

    /// <summary>
    /// The daily gifts' dialog: a cell a day (taken, or today's), the day's tooltip, the pickup
    /// button or the time to wait, and the tooltip of the gift taken.
    /// </summary>
    private static DailyRewardsDlg DailyRewardsPrefab()
    {
        var dialog = EngineLoop.Prefab<DailyRewardsDlg>();
        var day = EngineLoop.Prefab<DailyGiftView>();
        Program.Label(day.m_takenOverlayContainer, "GIFT.TAKEN");
        day.m_tooltipPrefab = EngineLoop.Prefab<DailyGiftTooltip>().gameObject;
        dialog.m_dailyGiftViewPrefab = day.gameObject;
        dialog.m_giftRewardTooltipPrefab = EngineLoop.Prefab<DailyRewardTooltip>();
        Program.Label(dialog.m_getGiftButton.transform, "GIFT.GET");
        Move(dialog.m_timerContainer, dialog.m_nextGiftTimer);
        return dialog;
    }

    /// <summary>
    /// A hangar button with the badge that the informer shows or hides.
    /// </summary>
    private static Button Informer<T>(string key, string badgeKey) where T : Component
    {
        var button = (Button)EngineLoop.Prefab(typeof(Button));
        button.name = key;
        Program.Label(button.transform, key);
        Program.Label(Under<T>(button.transform).transform, badgeKey);
        return EngineLoop.Activate(button);
    }

    /// <summary>
    /// The week event: the dialog of last week's reward, the hangar's rating view, the rating
    /// dialog that VehicleList opens and the one that HangarController opens.
    /// </summary>
    private static void PlaceWeekEvent(HangarController hangar, VehicleList list)
    {
        var player = EngineLoop.Prefab<PlayerWeekEventInfo>();
        Move(player.m_coinsContainer, player.m_coinsValue);
        Move(player.m_moneyContainer, player.m_moneyValue);

        var reward = EngineLoop.Prefab<WeekEventRewardDialog>();
        reward.m_playerInfoPrefab = player;
        Program.Label(reward.transform, "WEEK_EVENT.OLD_REWARD");
        EngineLoop.Place<WeekEventRewardDialogController>().m_rewardDlgPrefab = reward;

        var view = EngineLoop.Prefab<WeekEventView>();
        Program.Label(view.m_rewardDlg, "WEEK_EVENT.OLD_REWARD");
        Move(view.m_rewardDlg, view.m_oldPlace, view.m_oldRewardMoney, view.m_oldRewardGolds);
        EngineLoop.Activate(view);

        var dialog = EngineLoop.Prefab<WeekEventDlg>();
        Program.Label(dialog.transform, "WEEK_EVENT");
        dialog.gameObject.SetActive(false);
        Move(list.transform, dialog);
        list.m_weekEventDlg = EngineLoop.Activate(dialog).transform;

        var rating = EngineLoop.Prefab<WeekEventController>();
        rating.m_playerInfoPrefab = player;
        Program.Label(rating.transform, "WEEK_EVENT");
        hangar.m_weekEventPrefab = rating;
    }

    /// <summary>
    /// The day's tasks, "tasks": a row by task with its progress, its reward and its button.
    /// </summary>
    private static NavigationController.PanelInfo PlaceTasksPanel()
    {
        var panel = EngineLoop.Prefab<TasksController>();
        var entry = EngineLoop.Prefab<TaskEntryView>();
        Move(entry.m_normalContent, entry.m_getButtonContent);
        Program.Label(entry.m_getButtonContent, "TASK.GET");
        Program.Label(entry.m_doneContent, "TASK.DONE");
        Move(entry.m_coinsRewardContent, entry.m_coinsRewardValue);
        Move(entry.m_moneyRewardContent, entry.m_moneyRewardValue);
        panel.m_taskEntryPrefab = entry;
        return Panel("tasks", panel, "TASKS");
    }

    /// <summary>
    /// The current vehicle's equipment, "equipment": a card per equipment of its set, the
    /// equipment dialog with its load and unload buttons (a locked item's condition and upgrade
    /// button instead), and the four equipment slots.
    /// </summary>
    private static NavigationController.PanelInfo PlaceEquipmentPanel()
    {
        var panel = EngineLoop.Prefab<EquipmentController>();
        panel.m_equipmentViewPrefab = EngineLoop.Prefab<EquipmentView>();
        Localize(panel.m_equipmentViewPrefab.m_conditionText, "EQUIPMENT.CONDITION");

        var info = EngineLoop.Prefab<EquipmentInfoView>();
        info.priceSoft.transform.SetParent(Program.Child("Soft", info.priceContainer.transform), false);
        info.priceHard.transform.SetParent(Program.Child("Hard", info.priceContainer.transform), false);
        Program.Label(info.m_buyandloadButton.transform, "BUTTON.LOAD");
        Program.Label(info.m_sellunloadButton.transform, "BUTTON.UNLOAD");
        Program.Label(info.m_upgradeVehicleButton.transform, "UPGRADES");
        Localize(info.m_conditionText, "EQUIPMENT.CONDITION");
        panel.m_equipmentInfoViewPrefab = info;

        var slots = Under<EquipmentSlotsView>(panel.transform);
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
        slots.m_warehouseNeedToBuyEquipmentPrefab = NeedToBuyEquipment();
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
        panel.m_filterBorders = new[] { "Ammo", "Bonus", "Special", "Custom" }.Select(name => Under<Image>(panel.transform)).ToArray();
        panel.m_tabPrefab = EngineLoop.Prefab<TabView>();

        var entry = EngineLoop.Prefab<WarehouseEquipmentEntryView>();
        // The count's colours that the scene gives (the print skips a transparent text).
        entry.m_normalCountColor = Color.white;
        entry.m_fewCountColor = Color.yellow;
        entry.m_emptyCountColor = Color.red;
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

    /// <summary>
    /// The social panel, "social": the search of players with its result rows and the player's
    /// info dialog, the friend list, and the chat with its channels, private chat buttons and ban
    /// dialog.
    /// </summary>
    private static NavigationController.PanelInfo PlaceSocialPanel()
    {
        var social = EngineLoop.Prefab<SocialDlg>();
        social.gameObject.AddComponent<AlphaFadeInOut>();
        Program.Label(social.m_findFriendNameError, "SOCIAL.FIND_NAME_ERROR");
        social.m_findFriendNameError.gameObject.SetActive(false);
        Program.Label(social.m_findFriendWaitingContent, "LABLE.WAIT");
        social.m_findFriendWaitingContent.gameObject.SetActive(false);
        social.m_findFriendItemPref = EngineLoop.Prefab<FindFriendItem>();
        social.m_findFriendItemPref.gameObject.AddComponent<Button>();
        var info = EngineLoop.Prefab<UserInfoDlg>();
        Program.Label(info.m_wait, "LABLE.WAIT");
        Program.Label(info.m_addFriendButton.transform, "BUTTON.ADD_TO_FRIEND");
        social.m_userInfoDlgPref = info;
        social.m_harmonyController = Under<HarmonyController>(social.transform);

        var chat = Under<ChatView>(social.transform);
        chat.m_input = Under<UI.Social.Chat.Input>(chat.transform);
        chat.m_messagePref = EngineLoop.Prefab<MessageView>();
        chat.m_channelsView = new[] { Channel(chat, 1, "SOCIAL.CHANNEL_1"), Channel(chat, 2, "SOCIAL.CHANNEL_2") };
        Localize(chat.m_headerChatName, "SOCIAL.CHAT");
        chat.m_banHammerDlg = Under<ChatBanHammerDlg>(chat.transform);
        Program.Label(chat.m_banHammerDlg.transform, "SOCIAL.BAN");
        chat.m_banHammerDlg.gameObject.SetActive(false);
        chat.m_addToGroupBtn.transform.SetParent(chat.m_privateChatButtonsPanel, false);
        Program.Label(chat.m_addToGroupBtn.transform, "SOCIAL.ADD_TO_GROUP");
        chat.m_removeFriendBtn.transform.SetParent(chat.m_privateChatButtonsPanel, false);
        Program.Label(chat.m_removeFriendBtn.transform, "SOCIAL.REMOVE_FRIEND");
        chat.m_playerChatName.transform.SetParent(chat.m_privateChatButtonsPanel, false);

        var friends = Under<FriendList>(social.transform);
        friends.m_chatView = chat;
        var row = EngineLoop.Prefab<FriendListItem>();
        Program.Label(row.m_online, "SOCIAL.ONLINE");
        Program.Label(row.m_offline, "SOCIAL.OFFLINE");
        Program.Label(row.m_noReadedMsg, "SOCIAL.UNREAD");
        friends.m_friendListItemPref = row;
        return Panel("social", social, "SOCIAL");
    }

    private static ChannelItemView Channel(ChatView chat, int id, string nameKey)
    {
        var channel = Under<ChannelItemView>(chat.transform);
        channel.m_chatChannelId = id;
        Localize(channel.m_channelName, nameKey);
        return channel;
    }

    /// <summary>
    /// The account panel, "account": its name, level and account type (VIP or not), with its change
    /// of name dialog.
    /// </summary>
    private static NavigationController.PanelInfo PlaceAccountPanel()
    {
        var panel = EngineLoop.Prefab<AccountMainInfoView>();
        panel.m_changeNameDialogContent = ChangeNameDialog();
        return Panel("account", panel, "ACCOUNT");
    }

    private static ChangeNameDlg ChangeNameDialog()
    {
        var dialog = EngineLoop.Prefab<ChangeNameDlg>();
        Localize(dialog.m_errorInvalidName, "CHANGE_NAME.ERROR_INVALID");
        Localize(dialog.m_errorMinSym, "CHANGE_NAME.ERROR_MIN_SYM");
        dialog.m_errorMinSym.gameObject.SetActive(false);
        Under<Text>(dialog.m_priceContainer.transform).text = dialog.m_changeNamePrice.ToString();
        Program.Label(dialog.m_buttonOk.transform, "LABEL.OK");
        Program.Label(dialog.m_buttonCancel.transform, "BUTTON.CANCEL");
        return dialog;
    }

    /// <summary>
    /// The group's dialog in the hangar: a slot a member, showing the name and whether ready.
    /// </summary>
    private static void PlaceGroup()
    {
        var group = EngineLoop.Prefab<GroupDlg>();
        group.m_arSlots = new GroupSlot[5];
        for (int i = 0; i < group.m_arSlots.Length; ++i)
        {
            var slot = Under<GroupSlot>(group.transform);
            Program.Label(slot.m_stateReady, "GROUP.READY");
            Program.Label(slot.m_stateNoReady, "GROUP.NOT_READY");
            slot.m_name.transform.SetAsFirstSibling();
            slot.SetFree();
            slot.m_stateFree.gameObject.SetActive(false);
            group.m_arSlots[i] = slot;
        }
        EngineLoop.Activate(group);
    }

    /// <summary>
    /// The Start scene's language button, which applies the saved language, and the options
    /// dialog's lists, language button and controls.
    /// </summary>
    public static void PlaceOptions(OptionsDlg options)
    {
        EngineLoop.Activate(LanguageButton(EngineLoop.Prefab<ButtonSelectLanguage>()));
        Choices(options.m_regionList, "1", "2", "3", "4", "5", "6");
        Choices(options.m_renderQualityList, "OPTIONS.QUALITY_LOW", "OPTIONS.QUALITY_MEDIUM", "OPTIONS.QUALITY_HIGH");
        Choices(options.m_soundList, "OPTIONS.SOUND_ON", "OPTIONS.SOUND_OFF");
        Choices(options.m_enviromentList, "OPTIONS.ENVIRONMENT_ON", "OPTIONS.ENVIRONMENT_OFF");
        foreach (var list in new[] { options.m_renderQualityList, options.m_soundList, options.m_enviromentList })
            list.gameObject.AddComponent<LocalizedText>();
        LanguageButton(Under<ButtonSelectLanguage>(options.transform));
        var controls = Under<ControlSelector>(options.transform);
        controls.m_firstMethod = Toggles(controls, "Joystick");
        controls.m_secondMethod = Toggles(controls, "Touch");
    }

    private static ButtonSelectLanguage LanguageButton(ButtonSelectLanguage button)
    {
        button.gameObject.AddComponent<Button>();
        button.m_arLanguages = new[] { ELanguage.RU, ELanguage.EN, ELanguage.PL }.Select(language =>
        {
            var view = Program.Child(language.ToString(), button.transform);
            view.gameObject.AddComponent<Text>().text = language.ToString();
            return new LanguageContentView { m_eName = language, m_view = view };
        }).ToArray();
        return button;
    }

    /// <summary>
    /// A dropdown's options, its caption showing the one chosen.
    /// </summary>
    private static void Choices(Dropdown list, params string[] options)
    {
        list.captionText = Under<Text>(list.transform);
        list.AddOptions(options.ToList());
    }

    private static ToggleContainer Toggles(Component parent, string name)
    {
        var toggles = Under<ToggleContainer>(parent.transform);
        toggles.m_objects = new[] { Under<Image>(toggles.transform).gameObject };
        return toggles;
    }

    /// <summary>
    /// A scene's text with its LocalizedText, as the scene's fixed labels are.
    /// </summary>
    private static void Localize(Text text, string key)
    {
        text.gameObject.AddComponent<LocalizedText>().m_strKey = key;
    }
}
