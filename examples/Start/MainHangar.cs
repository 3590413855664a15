// The engine's part for scene "MainHangar": its root scripts as the code finds them, the prefabs
// whose component the code looks up, and the hangar dialogs that the Start scene's UIManager holds.
using System.Linq;
using LevelObjects;
using UI;
using UI.Controls;
using UI.Group;
using UI.Hangar;
using UI.Arsenal;
using UI.Hangar.Collections;
using UI.Hangar.Warehouse;
using UI.Navigation;
using UI.Social;
using UI.Social.Chat;
using UI.Social.Friends;
using UI.Animations;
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

        // Social: the friend and group requests, the group, the hangar's options dialog.
        EngineLoop.Place<SocialController>();
        PlaceGroup();
        screen.m_optionsDlgPref = UIManager.Instance().m_options.transform;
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
        social.m_harmonyController = Child<HarmonyController>(social, "Harmony");

        var chat = Child<ChatView>(social, "Chat");
        chat.m_input = Child<UI.Social.Chat.Input>(chat, "Input");
        chat.m_messagePref = EngineLoop.Prefab<MessageView>();
        chat.m_channelsView = new[] { Channel(chat, 1, "SOCIAL.CHANNEL_1"), Channel(chat, 2, "SOCIAL.CHANNEL_2") };
        Localize(chat.m_headerChatName, "SOCIAL.CHAT");
        chat.m_banHammerDlg = Child<ChatBanHammerDlg>(chat, "BanHammer");
        Program.Label(chat.m_banHammerDlg.transform, "SOCIAL.BAN");
        chat.m_banHammerDlg.gameObject.SetActive(false);
        chat.m_addToGroupBtn.transform.SetParent(chat.m_privateChatButtonsPanel, false);
        Program.Label(chat.m_addToGroupBtn.transform, "SOCIAL.ADD_TO_GROUP");
        chat.m_removeFriendBtn.transform.SetParent(chat.m_privateChatButtonsPanel, false);
        Program.Label(chat.m_removeFriendBtn.transform, "SOCIAL.REMOVE_FRIEND");
        chat.m_playerChatName.transform.SetParent(chat.m_privateChatButtonsPanel, false);

        var friends = Child<FriendList>(social, "Friends");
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
        var channel = Child<ChannelItemView>(chat, "Channel" + id);
        channel.m_chatChannelId = id;
        Localize(channel.m_channelName, nameKey);
        return channel;
    }

    /// <summary>
    /// The account panel, "account", with its change of name dialog.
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
        Child<Text>(dialog.m_priceContainer, "Price").text = dialog.m_changeNamePrice.ToString();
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
            var slot = Child<GroupSlot>(group, "Slot" + (i + 1));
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
        LanguageButton(Child<ButtonSelectLanguage>(options, "Language"));
        var controls = Child<ControlSelector>(options, "Controls");
        controls.m_firstMethod = Toggles(controls, "Joystick");
        controls.m_secondMethod = Toggles(controls, "Touch");
    }

    private static ButtonSelectLanguage LanguageButton(ButtonSelectLanguage button)
    {
        button.gameObject.AddComponent<Button>();
        button.m_arLanguages = new[] { ELanguage.RU, ELanguage.EN, ELanguage.PL }.Select(language =>
        {
            var view = Holder(button, language.ToString());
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
        list.captionText = Child<Text>(list, "Caption");
        list.AddOptions(options.ToList());
    }

    private static ToggleContainer Toggles(Component parent, string name)
    {
        var toggles = Child<ToggleContainer>(parent, name);
        toggles.m_objects = new[] { Child<Image>(toggles, "Image").gameObject };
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
