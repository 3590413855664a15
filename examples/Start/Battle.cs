// The engine's part for the battle level (named by the server): the camera, the rules with their
// map, minimap and canvas holding the on-screen controls, the battle's interface and the base's
// warning, the world scene with its rules object, the bases' marks for allies and enemies, a radar
// hide zone and the scenery, and the listener that enters the world; and the Factory's battle
// prefabs (the player's and the other tanks with their labels, damage indicators and radar marks,
// the effects).
using System.Linq;
using Core;
using LevelObjects;
using MMO.Client.Unity.World;
using MMO.Client.Unity.World.Objects;
using MMO.Client.Unity.World.Rules;
using Rules;
using UI;
using UI.Battle;
using UI.Hangar.Equipment;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Utils.Joystick;

public static class Battle
{
    /// <summary>
    /// Adds the battle prefabs to the "ObjectsFactory" resource (made here when none is), before
    /// the Factory first loads it; with no tank models, slot 0 serves every vehicle.
    /// </summary>
    public static void PlaceFactory()
    {
        var factory = Resources.Load("ObjectsFactory") as Factory;
        if (factory == null)
        {
            factory = ScriptableObject.CreateInstance<Factory>();
            EngineLoop.AddResource("ObjectsFactory", factory);
        }
        if (factory.m_tanks == null || factory.m_tanks.Length == 0)
            factory.m_tanks = new[] { EngineLoop.Prefab<TankView>() };
        // The body that the Player takes its collider's size from.
        foreach (var tank in factory.m_tanks)
        {
            if (tank != null && tank.GetComponent<BoxCollider>() == null)
                tank.gameObject.AddComponent<BoxCollider>();
        }
        factory.m_respShieldEffect = Effect("shield");
        factory.m_weaponSprites = new Sprite[StaticDb.Instance.weapon.Keys.Max() + 1];

        var player = Tank<Player>();
        player.m_uiViewPrefab = Label();
        player.m_explosionEffect = Effect("explosion");
        player.m_vehiclekickEffect = Effect("vehicle kick");
        var foreign = Tank<ForeignPlayer>();
        foreign.m_uiViewPrefab = player.m_uiViewPrefab;
        foreign.m_explosionEffect = player.m_explosionEffect;
        foreign.m_vehiclekickEffect = player.m_vehiclekickEffect;
        // Its body, which the level's triggers meet (a radar hide zone looks for the ItemView on it),
        // and its radar marks, which blink.
        Object.DestroyImmediate(foreign.m_charController.gameObject);
        foreign.m_charController = foreign.gameObject.AddComponent<CharacterController>();
        foreach (var mark in new[] { foreign.m_radarTeam1, foreign.m_radarTeam2 })
        {
            mark.gameObject.AddComponent<MeshRenderer>();
            mark.gameObject.AddComponent<EnamyRadarView>();
        }
        // Their names in place of their art.
        foreign.m_radarTeam1.gameObject.AddComponent<Text>().text = "enemy's radar mark";
        foreign.m_radarTeam2.gameObject.AddComponent<Text>().text = "ally's radar mark";
        factory.m_arObjects = new[]
        {
            new ObjectInfo { m_strName = "Player", m_prefab = player.transform },
            new ObjectInfo { m_strName = "ForeignPlayer", m_prefab = foreign.transform }
        };
        // The drops (0: a repair kit, picked up by driving into it) and the interactors (1: the
        // shield, 2: the repair), each with its label.
        var drop = EngineLoop.Prefab<DropView>();
        drop.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        Program.Label(drop.transform, "LEVEL.REPAIR_KIT");
        factory.m_drops = new[] { drop };
        var shield = EngineLoop.Prefab<ShieldInteractorView>();
        shield.m_effect = Effect("shield on");
        Program.Label(shield.transform, "LEVEL.SHIELD");
        var repair = EngineLoop.Prefab<InteractorView>();
        repair.m_effect = shield.m_effect;
        Program.Label(repair.transform, "LEVEL.REPAIRING");
        factory.m_interactors = new InteractorView[] { null, shield, repair };
    }

    /// <summary>
    /// A tank's root: its body for the physics (tagged "Player", as the bots look for it), sound;
    /// the collider comes with the tank's view.
    /// </summary>
    private static T Tank<T>() where T : Component
    {
        var tank = EngineLoop.Prefab<T>();
        tank.gameObject.AddComponent<Rigidbody>();
        tank.gameObject.AddComponent<AudioSource>();
        tank.gameObject.tag = "Player";
        tank.gameObject.AddComponent<UI.MiniMap.SimpleElement>().m_updatePos = true;
        return tank;
    }

    /// <summary>
    /// The name and hp label with its damage indicators.
    /// </summary>
    private static ObjectLable Label()
    {
        var label = EngineLoop.Prefab<ObjectLable>();
        var spawner = label.gameObject.AddComponent<DamageIndicatorSpawner>();
        EngineLoop.Fill(spawner);
        spawner.m_indicatorPrefab = EngineLoop.Prefab<DamageIndicatorView>();
        // The colours that the scene gives the damage and the heal (the print skips a transparent text).
        spawner.m_indicatorPrefab.m_damageColor = Color.red;
        spawner.m_indicatorPrefab.m_healColor = Color.green;
        spawner.m_indicatorPrefab.gameObject.AddComponent<Animator>();
        spawner.m_indicatorPrefab.gameObject.AddComponent<ObjectInPool>();
        return label;
    }

    private static Transform Effect(string name)
    {
        var effect = EngineLoop.Prefab<ObjectInPool>();
        effect.name = name;
        return effect.transform;
    }

    /// <summary>
    /// The battle's interface on the rules' canvas: the briefing, the respawn count, the empty-ammo
    /// dialogs, the team list, the equipment's buttons, the hp bar and the kill list.
    /// </summary>
    private static void PlaceUi(Transform canvas)
    {
        var ui = Dialog<BattleUi>(canvas);
        var briefing = ui.m_brifingDlg.gameObject.AddComponent<BrifingScreen>();
        briefing.m_arSlides = new[] { new GameObject("slide 1").transform, new GameObject("slide 2").transform };
        foreach (var slide in briefing.m_arSlides)
            slide.SetParent(ui.m_brifingDlg, false);
        // Each slide's text; the first shows until next or prev.
        Program.Label(briefing.m_arSlides[0], "BRIEFING.SLIDE_1");
        Program.Label(briefing.m_arSlides[1], "BRIEFING.SLIDE_2");
        briefing.m_arSlides[1].gameObject.SetActive(false);
        var equipment = Dialog<EquipmentBattleController>(ui.transform);
        equipment.m_buttonPrefab = EngineLoop.Prefab<EquipmentBattleButton>();
        equipment.m_buttonPrefab.gameObject.AddComponent<Image>();
        equipment.m_buttonPrefab.gameObject.AddComponent<ButtonContentAnimator>();
        equipment.m_buttonPrefab.m_buttonSprites = new[] { EquipmentType.AMMO, EquipmentType.BONUS, EquipmentType.SPECIAL, EquipmentType.WEAPON }
            .Select(type => new EquipmentBattleButtonSprites { m_equipmentType = type }).ToArray();
        equipment.gameObject.SetActive(true);
        Dialog<LocalPlayerHpBar>(ui.transform).gameObject.SetActive(true);
        var kills = Dialog<KillList>(ui.transform);
        kills.m_cellPref = EngineLoop.Prefab<KillListElement>();
        kills.gameObject.SetActive(true);
        var resp = ui.m_respTimeCounter = Dialog<RespTimeDlg>(ui.transform);
        resp.m_normalContainer.gameObject.AddComponent<CanvasGroup>();
        resp.m_preparingContainer.gameObject.AddComponent<CanvasGroup>();
        resp.m_slotPrefab = EngineLoop.Prefab<VehicleRespawnSlot>().gameObject;
        ui.emptyAmmoDialog = Dialog<EmptyAmmoDlg>(ui.transform);
        ui.emptyAmmoDialog.gameObject.AddComponent<CanvasGroup>();
        ui.emptyAmmoFinalDialog = Dialog<EmptyAmmoFinalDlg>(ui.transform);
        ui.m_battleMenu = Dialog<BattleMenuDlg>(ui.transform);
        ui.m_teamListDlg = Dialog<TeamListDlg>(ui.transform);
        ui.m_teamListDlg.m_elementPref = EngineLoop.Prefab<InGameTeamListElement>();
        ui.m_finalDlgPref = EngineLoop.Prefab<GameFinalDlg>();
        ui.m_finalDlgPref.m_teamListElementPref = EngineLoop.Prefab<TeamListElement>();
        // The screens' part: the team list's two button states, the end's titles, the console, the
        // timer and the weapon slot.
        ui.m_teamListStates = new[] { Program.Child("team list shown", ui.transform), Program.Child("team list hidden", ui.transform) };
        Program.Label(ui.m_finalDlgPref.m_victory, "BATTLE.VICTORY");
        Program.Label(ui.m_finalDlgPref.m_defeat, "BATTLE.DEFEAT");
        var console = Dialog<ConsolePanel>(ui.transform);
        foreach (var part in new Component[] { console.m_input, console.m_messages, console.m_messagePrefab })
            part.transform.SetParent(console.m_console, false);
        console.gameObject.SetActive(true);
        var timer = Program.Child("timer", ui.transform);
        timer.gameObject.AddComponent<Text>();
        timer.gameObject.AddComponent<BattleTimer>();
        Dialog<LocalPlayerWeaponSlot>(ui.transform).gameObject.SetActive(true);
        // Each reward of EmptyAmmoFinalDlg in a box of its own, which it hides when there is none.
        ui.emptyAmmoFinalDialog.hardReward.transform.SetParent(Program.Child("money reward", ui.emptyAmmoFinalDialog.transform), false);
        ui.emptyAmmoFinalDialog.softReward.transform.SetParent(Program.Child("coins reward", ui.emptyAmmoFinalDialog.transform), false);
        ui.gameObject.SetActive(true);
    }

    /// <summary>
    /// The on-screen controls, a panel for each control mode (ControlsPanel shows the saved one): on the
    /// left of the screen the "move" stick, on the right the "attack" stick, or the fire button of a
    /// tank without a tower, which JoystickResolver picks; each in the JoystickPanel that places it. The
    /// joystick mode's attack stick fires when pushed to its border; the gamepad mode's keeps its aim and
    /// fires from its centre.
    /// </summary>
    private static void PlaceControls(Transform canvas)
    {
        foreach (var mode in new[] { GameSettings.PlayerControlMode.RIGHT_CONTROLS_JOYSTICK, GameSettings.PlayerControlMode.RIGHT_CONTROLS_GAMEPAD })
        {
            var panel = Program.Child(mode.ToString(), canvas).gameObject.AddComponent<ControlsPanel>();
            panel.m_iId = (int)mode;
            Stick(StickPanel("move", panel.transform, 320), "move stick", new Vector2(200, 200));
            var attack = StickPanel("attack", panel.transform, 960);
            bool joystick = mode == GameSettings.PlayerControlMode.RIGHT_CONTROLS_JOYSTICK;
            var stick = Stick(attack, joystick ? "attack stick" : "attack pad", new Vector2(1080, 200));
            stick.m_bReturn = stick.m_bZBorder = joystick;
            stick.m_ZThreshold = joystick ? 0.8f : 0.3f;
            var resolver = attack.gameObject.AddComponent<JoystickResolver>();
            resolver.m_normalJoystick = stick;
            resolver.m_sauJoystick = Stick(attack, "fire button", new Vector2(1080, 200));
            resolver.m_sauJoystick.m_pushing = true;
            resolver.m_sauJoystick.targetGraphic = resolver.m_sauJoystick.m_stick;
        }
    }

    /// <summary>
    /// The half of the screen (its centre at x) that holds a stick.
    /// </summary>
    private static JoystickPanel StickPanel(string name, Transform panel, float x)
    {
        var stickPanel = Program.Child(name, panel).gameObject.AddComponent<JoystickPanel>();
        stickPanel.m_strName = name;
        stickPanel.transform.position = new Vector2(x, 360);
        ((RectTransform)stickPanel.transform).sizeDelta = new Vector2(640, 720);
        return stickPanel;
    }

    /// <summary>
    /// A stick of the panel's name at a point of the screen, its knob named in place of its art.
    /// </summary>
    private static Joystick Stick(JoystickPanel panel, string art, Vector2 position)
    {
        var stick = Program.Child(art, panel.transform).gameObject.AddComponent<Joystick>();
        stick.m_name = panel.m_strName;
        stick.m_bReturn = true;
        EngineLoop.Fill(stick);
        stick.m_stick.gameObject.AddComponent<Text>().text = art;
        stick.transform.position = position;
        ((RectTransform)stick.transform).sizeDelta = new Vector2(200, 200);
        panel.m_joystick = panel.m_joystick ?? stick;
        return stick;
    }

    /// <summary>
    /// A script on an inactive child, its fields filled as the scene holds them; it wakes when
    /// shown.
    /// </summary>
    private static T Dialog<T>(Transform parent) where T : Component
    {
        var dialog = new GameObject(typeof(T).Name);
        dialog.SetActive(false);
        dialog.transform.SetParent(parent, false);
        var script = dialog.AddComponent<T>();
        EngineLoop.Fill(script);
        return script;
    }

    public static void Place(string name)
    {
        var camera = EngineLoop.Place<Camera>();
        camera.gameObject.tag = "MainCamera";
        camera.gameObject.AddComponent<GameCamera>();

        var rules = EngineLoop.Place<DestroyBase>();
        // The map of the world that the server gives (100 by 100, in cells of 10) and its minimap.
        rules.m_map = EngineLoop.Place<Map>();
        rules.m_map.m_name = name;
        rules.m_map.width = rules.m_map.height = 10;
        rules.m_miniMap = EngineLoop.Place<UI.MiniMap.View>();
        rules.m_miniMap.transform.SetParent(rules.m_canvas.transform, false);
        rules.m_miniMap.m_arPrefabs = new[] { (RectTransform)EngineLoop.Prefab<Image>().transform };
        rules.m_miniMap.m_layers = new[] { (RectTransform)Program.Child("layer", rules.m_miniMap.transform) };
        PlaceControls(rules.m_canvas.transform);
        PlaceUi(rules.m_canvas.transform);
        // The warning, a label that flashes when the player's base falls to half hp.
        Program.Label(rules.m_canvas.transform, "LEVEL.BASE_WARNING").AddComponent<BaseNotify>();
        PlaceWorld();
        EngineLoop.Place<EnterToWorldListener>();
    }

    /// <summary>
    /// The world scene and its rules (CTF), under the id that the server's kill events name.
    /// </summary>
    public static void PlaceWorld()
    {
        var scene = EngineLoop.Place<Scene>();
        var rules = new GameObject("rules");
        rules.transform.SetParent(scene.transform, false);
        rules.AddComponent<UniqueId>().id = 1;
        scene.m_rules = rules.AddComponent<CTF>();

        // The level's objects, under the ids and at the places that the server stand-in gives them
        // (stubs/Server/World.Scene.cs): the bases (red is team 1's), which DestroyBase shows, and the
        // bonus generator.
        var red = Base(scene.transform, 2, "red base", new Vector3(20, 0, -5));
        var blue = Base(scene.transform, 3, "blue base", new Vector3(0, 0, 25));
        var destroyBase = Object.FindObjectOfType<DestroyBase>();
        if (destroyBase != null)
        {
            destroyBase.m_redFlag = red;
            destroyBase.m_blueFlag = blue;
        }
        PlaceGenerator(scene.transform);
        // A zone that hides a tank from the enemy's radar, over the far end of the bot's run (x 10
        // to 30 at z 20); out of the rays' way, as the bots look through it.
        var zone = new GameObject("radar hide zone");
        zone.layer = LayerMask.NameToLayer("Ignore Raycast");
        zone.transform.SetParent(scene.transform, false);
        zone.transform.position = new Vector3(30, 0, 20);
        zone.AddComponent<BoxCollider>().size = new Vector3(12, 10, 12);
        zone.AddComponent<EnamyRadarHideZone>();

        // The scenery near the spawn, which its pool shows near the player, or hides as the options
        // say; its names in place of its art.
        var pool = new GameObject("scenery").AddComponent<DestructibleEnvPoolObj>();
        pool.transform.SetParent(scene.transform, false);
        foreach (var art in new[] { "tree", "rocks", "fence" })
        {
            var env = new GameObject(art).AddComponent<DestructibleEnv>();
            env.transform.SetParent(pool.transform, false);
            env.transform.position = new Vector3(6 * pool.transform.childCount, 0, 12);
            env.gameObject.AddComponent<Text>().text = art;
        }
    }

    /// <summary>
    /// A base: its body, which shots and the bots aim at, on a child tagged "Base".
    /// </summary>
    private static Destroyable Base(Transform scene, int id, string name, Vector3 position)
    {
        var bas = new GameObject(name);
        bas.transform.SetParent(scene, false);
        bas.transform.position = position;
        bas.AddComponent<UniqueId>().id = id;
        var body = new GameObject("body");
        body.tag = "Base";
        body.transform.SetParent(bas.transform, false);
        body.AddComponent<BoxCollider>().size = new Vector3(6, 4, 6);
        // Its marks, shown to its team's players (its team is its id less one, as the server gives
        // them) or to the others; their names in place of their art.
        foreach (var friend in new[] { true, false })
        {
            var mark = new GameObject("mark").AddComponent<TeamVisibleChange>();
            mark.transform.SetParent(bas.transform, false);
            mark.m_iTeamId = id - 1;
            mark.m_bVisibleIfFriend = friend;
            mark.m_bVisibleIfEnamy = !friend;
            mark.gameObject.AddComponent<Text>().text = name + (friend ? ": our mark" : ": the enemy's mark");
        }
        return bas.AddComponent<Destroyable>();
    }

    /// <summary>
    /// The bonus generator (a trigger), whose view with its label shows while it holds the bonus;
    /// a view for each bonus id (1: the shield).
    /// </summary>
    private static void PlaceGenerator(Transform scene)
    {
        var generator = new GameObject("bonus generator");
        generator.transform.SetParent(scene, false);
        generator.transform.position = new Vector3(-8, 0, 0);
        generator.AddComponent<UniqueId>().id = 4;
        generator.AddComponent<BoxCollider>().isTrigger = true;
        var view = new GameObject("bonus").transform;
        view.SetParent(generator.transform, false);
        Program.Label(view, "LEVEL.BONUS");
        var types = new[] { new GameObject("no bonus").transform, new GameObject("shield").transform };
        foreach (var type in types)
            type.SetParent(view, false);
        // The script is internal to the game's assembly.
        var script = typeof(Destroyable).Assembly.GetType("MMO.Server.World.Objects.BonusGenerator");
        var component = generator.AddComponent(script);
        script.GetField("m_view").SetValue(component, view);
        script.GetField("m_types").SetValue(component, types);
    }
}
