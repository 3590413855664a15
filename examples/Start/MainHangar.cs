// The engine's part for scene "MainHangar": its root scripts as the code finds them, the prefabs
// whose component the code looks up, and the hangar dialogs that the Start scene's UIManager holds.
using LevelObjects;
using UI;
using UI.Arsenal;
using UI.DailyRewards;
using UI.Hangar;
using UI.Hangar.Collections;
using UI.Hangar.Warehouse;
using UI.Navigation;
using UI.Rating;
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
            PlaceTasksPanel(),
        };
        var changer = EngineLoop.Prefab<VehicleChanger>();
        changer.gameObject.AddComponent<Animator>();
        var hangar = EngineLoop.Prefab<HangarController>();
        hangar.gameObject.AddComponent<Canvas>();
        hangar.m_navigationController = EngineLoop.Activate(navigation);
        hangar.m_vehicleChanger = EngineLoop.Activate(changer);
        EngineLoop.Activate(hangar);

        var screen = EngineLoop.Prefab<SelectCharacterScreen>();
        screen.m_showAds = Child<ShowAdsBtn>(screen, "ShowAds");
        screen.m_orbitController = EngineLoop.Prefab<OrbitController>();
        screen.m_rewardDlg = Child<RewardDlg>(screen, "RewardDlg");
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

        // Daily gifts, tasks, the week event, level-up, tutorial, ads and sharing.
        hangar.m_dailyRewardsPrefab = DailyRewardsPrefab();
        Informer<EverydayBonusInformer>("GIFT.DAILY", "GIFT.READY").onClick.AddListener(hangar.OnOpenDailyRewards);
        Informer<EverydayTasksInformer>("TASKS", "TASK.NOT_DONE").onClick.AddListener(() => hangar.OpenPanel("tasks"));
        PlaceWeekEvent(hangar, list);
        EngineLoop.Place<LevelUpViewController>().m_viewPrefab = EngineLoop.Prefab<LevelUpView>();
        var tutorial = EngineLoop.Prefab<TutorialPanel>();
        foreach (var lesson in StaticDb.Instance.tutorials.Values)
        {
            var view = Child<TutorialLesson>(tutorial, "Lesson" + lesson.prefabid.Value);
            view.id = lesson.prefabid.Value;
            view.transform.SetParent(tutorial.content, false);
            Program.Label(view.transform, "TUTORIAL.LESSON_" + lesson.prefabid.Value);
        }
        EngineLoop.Activate(tutorial);
        Program.Label(screen.m_showAds.transform, "ADS.SHOW");
        Program.Label(screen.m_rewardDlg.m_openBtn.transform, "GIFT.OPEN");
        Program.Label(screen.m_rewardDlg.m_closeDlgBtn.transform, "LABEL.OK");
        screen.m_rewardDlg.m_closeDlgBtn.onClick.AddListener(screen.OnCloseRewardDlg);
        screen.m_rewardDlg.gameObject.SetActive(false);
        var ads = EngineLoop.Prefab<AdsController>();
        ads.m_stepsContainer.SetParent(ads.m_adsButton, false);
        Program.Label(ads.m_adsButton, "ADS.CHAIN");
        ads.m_stepPrefab = EngineLoop.Prefab<AdsViewButton>();
        EngineLoop.Activate(ads);
        var share = EngineLoop.Prefab<SharedBtn>();
        share.gameObject.AddComponent<Button>();
        Program.Label(share.transform, "SHARE");
        EngineLoop.Activate(share);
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
        dialog.m_nextGiftTimer.transform.SetParent(dialog.m_timerContainer, false);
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
        Program.Label(Child<T>(button, "Badge").transform, badgeKey);
        return EngineLoop.Activate(button);
    }

    /// <summary>
    /// The week event: the dialog of last week's reward, the hangar's rating view, the rating
    /// dialog that VehicleList opens and the one that HangarController opens.
    /// </summary>
    private static void PlaceWeekEvent(HangarController hangar, VehicleList list)
    {
        var player = EngineLoop.Prefab<PlayerWeekEventInfo>();
        player.m_coinsValue.transform.SetParent(player.m_coinsContainer, false);
        player.m_moneyValue.transform.SetParent(player.m_moneyContainer, false);

        var reward = EngineLoop.Prefab<WeekEventRewardDialog>();
        reward.m_playerInfoPrefab = player;
        Program.Label(reward.transform, "WEEK_EVENT.OLD_REWARD");
        EngineLoop.Place<WeekEventRewardDialogController>().m_rewardDlgPrefab = reward;

        var view = EngineLoop.Prefab<WeekEventView>();
        Program.Label(view.m_rewardDlg, "WEEK_EVENT.OLD_REWARD");
        view.m_oldPlace.transform.SetParent(view.m_rewardDlg, false);
        view.m_oldRewardMoney.transform.SetParent(view.m_rewardDlg, false);
        view.m_oldRewardGolds.transform.SetParent(view.m_rewardDlg, false);
        EngineLoop.Activate(view);

        var dialog = EngineLoop.Prefab<WeekEventDlg>();
        dialog.gameObject.SetActive(false);
        dialog.transform.SetParent(list.transform, false);
        Program.Label(dialog.transform, "WEEK_EVENT");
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
        entry.m_getButtonContent.SetParent(entry.m_normalContent, false);
        Program.Label(entry.m_getButtonContent, "TASK.GET");
        Program.Label(entry.m_doneContent, "TASK.DONE");
        entry.m_coinsRewardValue.transform.SetParent(entry.m_coinsRewardContent, false);
        entry.m_moneyRewardValue.transform.SetParent(entry.m_moneyRewardContent, false);
        panel.m_taskEntryPrefab = entry;
        return Panel("tasks", panel, "TASKS");
    }
}
