// The engine's part of the start, in short: it saves the server's address where the code reads it,
// places the root scripts of each scene that the code loads (scenes are engine data this tree does
// not hold), runs frames, and presses buttons given on the command line, printing the active texts.
//
//   dotnet run --project examples/Start -- host=127.0.0.1:5055 [region=N] [wait=S] [Type.Member[:argument] ...]
//
// A press invokes the method Member of the live script Type (Type#N: the N-th of them) with the
// argument, as a click would;
// where Member names a field path ending in a value (e.g. LoginPasswordView.m_login.text:tanker) it
// is set, as typing would. A press "-" only lets the frames of one press run, as a player waits.
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using Core;
using EntryPoint;
using Managers;
using UI;
using UI.ChooseServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    private const float FrameTime = 1.0f / 30;

    public static void Main(string[] args)
    {
        float wait = 3;
        foreach (var arg in args.Where(a => a.Contains("=")))
        {
            var pair = arg.Split(new[] { '=' }, 2);
            if (pair[0] == "host")
                GameSettings.SaveSetting(data => { data.m_host = pair[1]; return data; });
            else if (pair[0] == "region")
                GameSettings.SaveSetting(data => { data.m_region = byte.Parse(pair[1]); return data; });
            else if (pair[0] == "wait")
                wait = float.Parse(pair[1], System.Globalization.CultureInfo.InvariantCulture);
        }

        MainHangar.PlaceFactory();
        Battle.PlaceFactory();
        SceneManager.sceneLoaded += (scene, mode) => PlaceScene(scene.name);
        SceneManager.LoadScene("Start");
        Run(wait);
        PrintTexts("start");

        foreach (var press in args.Where(a => !a.Contains("=")))
        {
            Press(press);
            Run(wait);
            PrintTexts(press);
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Each scene's root scripts, and the prefabs whose component the code looks up.
    /// </summary>
    private static void PlaceScene(string name)
    {
        Debug.Log("Scene " + name + " loaded");
        switch (name)
        {
            case "Start":
                PlaceStart();
                break;
            case "MainHangar":
                MainHangar.Place();
                break;
            case "SaleRoom":
                SaleRoom.Place();
                break;
            case "Lobby":
                Lobby.Place();
                break;
            default:
                Battle.Place(name);
                break;
        }
    }

    public static void PlaceStart()
    {
        EngineLoop.Place<AppEntry>();
        EngineLoop.Place<Canvas>();
        EngineLoop.Place<GlobalDataStorageManager>();
        EngineLoop.Place<StocksManager>();

        var ui = EngineLoop.Place<UIManager>();
        MainHangar.PlaceDialogs(ui);
        ui.m_modalWindowPrefab = ModalWindowPrefab();
        ui.m_textDialogPrefab = EngineLoop.Prefab<TextDialog>();
        ui.m_proccessPrefab = EngineLoop.Prefab<ProcessView>().gameObject;
        ui.m_options = EngineLoop.Prefab<OptionsDlg>();

        var server = EngineLoop.Place<ServerManager>();
        server.m_chooseServerWindowPrefab = EngineLoop.Prefab<ServerChooseController>();
        server.m_chooseServerWindowPrefab.gameObject.AddComponent<ToggleGroup>();
        server.m_chooseServerWindowPrefab.m_viewPrefab = EngineLoop.Prefab<ServerInfoEntryView>();
        // The ping's colours that the scene gives, good to bad (the print skips a transparent text).
        server.m_chooseServerWindowPrefab.m_viewPrefab.m_pingColors = new[] { Color.green, Color.yellow, Color.red };
        server.m_chooseServerWindowPrefab.gameObject.AddComponent<ModalWindowMember>();

        var start = EngineLoop.Place<StartScreen>();
        start.m_loginPasswordPrefab = EngineLoop.Prefab<LoginPasswordView>();
        start.m_loginPasswordPrefab.m_errorText.gameObject.AddComponent<LocalizedText>().m_strKey = "START_SCREEN.LOGIN_ERROR";
        start.m_loginPasswordPrefab.m_errorText.gameObject.SetActive(false);
        start.m_textDialogPrefab = ui.m_textDialogPrefab;
        Label(start.m_startState, "START_SCREEN.TITLE");
        Label(start.m_connectFauledDlg, "START_SCREEN.CONNECT_FAILED");
        Label(start.m_loginFauled, "START_SCREEN.UPDATE_NEEDED");
        // The message box holds its text and shows once a message comes.
        start.m_messageText.transform.SetParent(start.m_message, false);
        start.m_message.gameObject.SetActive(false);
        MainHangar.PlaceOptions(ui.m_options);
    }

    /// <summary>
    /// A localized text, as the scene's labels are; its object.
    /// </summary>
    public static GameObject Label(Transform parent, string key)
    {
        var label = new GameObject(key);
        label.SetActive(false);
        label.transform.SetParent(parent, false);
        label.AddComponent<Text>();
        label.AddComponent<LocalizedText>().m_strKey = key;
        label.SetActive(true);
        return label;
    }

    /// <summary>
    /// A blank child that holds other parts of a scene's object.
    /// </summary>
    public static Transform Child(string name, Transform parent)
    {
        var child = new GameObject(name, typeof(RectTransform)).transform;
        child.SetParent(parent, false);
        return child;
    }

    /// <summary>
    /// Blank art.
    /// </summary>
    public static Sprite[] Sprites(int count)
    {
        return Enumerable.Range(0, count).Select(i => Sprite.Create(null, new Rect(), Vector2.zero)).ToArray();
    }

    public static GameObject ModalWindowPrefab()
    {
        var window = EngineLoop.Prefab<ModalWindow>();
        window.gameObject.AddComponent<CanvasGroup>();
        window.m_mainWindow.gameObject.AddComponent<ContentSizeFitter>();
        window.m_mainWindow.gameObject.AddComponent<LayoutElement>();
        // The buttons in their row, which the window shows and hides, each with its one text.
        window.m_okayButton.transform.SetParent(window.m_buttonsContainer, false);
        window.m_buttonsSpacer.SetParent(window.m_buttonsContainer, false);
        window.m_noButton.transform.SetParent(window.m_buttonsContainer, false);
        UnityEngine.Object.DestroyImmediate(window.m_okayButtonText.gameObject);
        UnityEngine.Object.DestroyImmediate(window.m_noButtonText.gameObject);
        window.m_okayButtonText = window.m_okayButton.GetComponentInChildren<Text>(true);
        window.m_noButtonText = window.m_noButton.GetComponentInChildren<Text>(true);
        return window.gameObject;
    }

    private static void Run(float seconds)
    {
        for (float time = 0; time < seconds && !EngineLoop.QuitRequested; time += FrameTime)
        {
            EngineLoop.Tick(FrameTime);
            Thread.Sleep((int)(FrameTime * 1000));
        }
    }

    private static void Press(string press)
    {
        Console.WriteLine("> " + press);
        if (press == "-")
            return;
        var colon = press.IndexOf(':');
        var path = (colon < 0 ? press : press.Substring(0, colon)).Split('.');
        var argument = colon < 0 ? null : press.Substring(colon + 1);

        // Type#N names the N-th live script of the type (from 1), where a screen holds several.
        var hash = path[0].IndexOf('#');
        var typeName = hash < 0 ? path[0] : path[0].Substring(0, hash);
        var nth = hash < 0 ? 1 : int.Parse(path[0].Substring(hash + 1));
        var type = typeof(UIManager).Assembly.GetTypes().Concat(new[] { typeof(EngineLoop) }).FirstOrDefault(t => t.Name == typeName);
        var target = type == null ? null : (object)UnityEngine.Object.FindObjectsOfType(type).Skip(nth - 1).FirstOrDefault();
        // A static method needs no live script: EngineLoop.Touch:200,280 puts a finger on the screen.
        var call = type == null || target != null || path.Length != 2 ? null : type.GetMethod(path[1], BindingFlags.Public | BindingFlags.Static);
        if (call != null)
        {
            var parameters = call.GetParameters();
            var values = (argument ?? "").Split(new[] { ',' }, Math.Max(1, parameters.Length));
            call.Invoke(null, parameters.Select((p, i) => Convert(values[i], p.ParameterType)).ToArray());
            return;
        }
        if (target == null)
        {
            Console.WriteLine("  no active " + path[0]);
            return;
        }

        const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        for (int i = 1; i < path.Length; ++i)
        {
            var t = target.GetType();
            var method = i == path.Length - 1 ? t.GetMethods(flags).FirstOrDefault(m => m.Name == path[i] && m.GetParameters().Length == (argument == null ? 0 : 1)) : null;
            if (method != null)
            {
                try
                {
                    method.Invoke(target, argument == null ? new object[0] : new[] { Convert(argument, method.GetParameters()[0].ParameterType) });
                }
                catch (TargetInvocationException e)
                {
                    // As the engine does with a click whose handler throws: logged, and the run goes on.
                    Debug.LogException(e.InnerException);
                }
                return;
            }
            var field = t.GetField(path[i], flags);
            var property = field == null ? t.GetProperty(path[i], flags) : null;
            if (i == path.Length - 1)
            {
                if (field != null) field.SetValue(target, Convert(argument, field.FieldType));
                else if (property != null) property.SetValue(target, Convert(argument, property.PropertyType));
                else Console.WriteLine("  no " + path[i] + " on " + t.Name);
                return;
            }
            target = field != null ? field.GetValue(target) : property != null ? property.GetValue(target) : null;
            if (target == null)
            {
                Console.WriteLine("  no " + path[i] + " on " + t.Name);
                return;
            }
        }
    }

    private static object Convert(string value, Type type)
    {
        return type.IsEnum ? Enum.Parse(type, value) : System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
    }

    private static void PrintTexts(string after)
    {
        Console.WriteLine("[" + SceneManager.GetActiveScene().name + "] active texts after " + after + ":");
        foreach (var text in EngineLoop.ActiveTexts())
            Console.WriteLine("  " + text);
    }
}
