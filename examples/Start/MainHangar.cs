// The engine's part for scene "MainHangar": its root scripts as the code finds them, the prefabs
// whose component the code looks up, and the hangar dialogs that the Start scene's UIManager holds.
using LevelObjects;
using UI;
using UI.Arsenal;
using UI.Hangar.Collections;
using UI.Hangar.Warehouse;
using UI.Navigation;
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
        navigation.m_panels = new NavigationController.PanelInfo[0];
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
        var vehicleButton = new GameObject("Vehicle").AddComponent<Button>();
        vehicleButton.transform.SetParent(slot.transform, false);
        slot.m_vehicleContent.SetParent(vehicleButton.transform, false);
        slot.m_emptyContent.gameObject.AddComponent<Button>();
        slot.m_selectContent.gameObject.AddComponent<Text>().text = "selected";
        slot.m_selectContent.gameObject.SetActive(false);
        slot.m_vehicleInfoView = EngineLoop.Prefab<VehicleInfoShortView>().gameObject;
        slots.m_slotPrefab = slot.gameObject;

        var buy = EngineLoop.Place<BuyVehicleDlg>();
        buy.m_root = screen;
        var bonus = EngineLoop.Prefab<CollectionBonusController>();
        bonus.m_collectionBonus.gameObject.AddComponent<Button>();
        bonus.m_collectionInfoPrefab = EngineLoop.Prefab<CollectionDoneInfo>();
        EngineLoop.Activate(bonus);
    }

    private static void Gold(bool money)
    {
        var gold = EngineLoop.Prefab<GoldView>();
        gold.m_bIsMoney = money;
        gold.gameObject.AddComponent<Text>();
        EngineLoop.Activate(gold);
    }
}
