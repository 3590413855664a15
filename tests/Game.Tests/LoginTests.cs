using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Allevik;
using Core;
using Managers;
using MMO.Client.Unity.Allevik;
using MMO.Common;
using MMO.Common.Operations;
using UI;
using UI.Tooltip;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Login = MMO.Client.Unity.Operations.Login;

namespace Game.Tests
{
    /// <summary>
    /// The server stand-in that the tests of the "Rc" collection share, as RcClient.Instance
    /// connects once: each test logs in an account of its own.
    /// </summary>
    public static class RcServer
    {
        private static Server.Host s_host;

        static RcServer()
        {
            var data = Path.Combine(Path.GetTempPath(), "mmo-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("UNITY_STANDIN_DATA", data);
        }

        public static Server.Host Connect()
        {
            if (s_host == null)
            {
                s_host = new Server.Host(0);
                s_host.Start();
            }
            // A test that left the hangar's screens subscribed to the Rc gave the next one a new Rc.
            if (RcClient.Instance.ConnectState != ERcConnectState.CONNECT)
            {
                GameSettings.SaveSetting(data => { data.m_host = "127.0.0.1:" + s_host.Port; return data; });
                RcClient.Instance.Settings.ServerAddress = GameSettings.SettingsDataStorage.m_host;
                Assert.True(RcClient.Instance.Connect());
                Pump(() => RcClient.Instance.ConnectState == ERcConnectState.CONNECT);
            }
            return s_host;
        }

        public static Login.Handler LogIn(string login, string password)
        {
            Login.Handler answered = null;
            var rc = RcClient.Instance.Rc;
            Login.SendRequest(rc, rc.Guid, login, MMO.Common.Utils.String.Hash(password), "device", "info", MMO.Common.Operations.Login.ELoginFrom.Android,
                (handler, ret) => answered = (Login.Handler)handler);
            Pump(() => answered != null);
            return answered;
        }

        /// <summary>
        /// Sends an operation, as a screen does, and waits for its answer.
        /// </summary>
        public static T Await<T>(Func<Action<IOperationHandler, EOpRet>, T> send) where T : class, IOperationHandler
        {
            IOperationHandler answered = null;
            send((handler, ret) => answered = handler);
            Pump(() => answered != null);
            return (T)answered;
        }

        public static void Pump(Func<bool> done)
        {
            var watch = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(watch.ElapsedMilliseconds < 10000, "timed out");
                RcClient.Instance.OnUpdate();
                System.Threading.Thread.Sleep(5);
            }
        }
    }

    [Collection("Rc")]
    public class LoginTests
    {
        [Fact]
        public void TheRightPasswordFillsTheAccountAndAWrongOneIsRefused()
        {
            var server = RcServer.Connect();
            var account = server.Lobby.AddAccount("tanker", "secret");

            Assert.Equal(ELoginType.eNOT_FOUND_ACCOUNT, RcServer.LogIn("tanker", "wrong").Response.m_eLoginType);
            Assert.NotEqual(account.Id, RcClient.Instance.Rc.AccountId);

            Assert.Equal(ELoginType.eNORMAL, RcServer.LogIn("tanker", "secret").Response.m_eLoginType);
            var rc = RcClient.Instance.Rc;
            Assert.Equal(account.Id, rc.AccountId);
            Assert.Equal(account.Token, rc.Token);
            Assert.Equal(account.Name, rc.UserName);
            Assert.Equal(account.Golds, rc.Golds);
            Assert.Equal(account.Guid, rc.Guid);
        }

        [Fact]
        public void TheStartShowsTheServedMessageAndNoConnectFailedDialog()
        {
            RcServer.Connect();
            var web = new Server.Web(0) { Message = "Servers restart at noon" };
            web.Start();
            Environment.SetEnvironmentVariable("UNITY_STANDIN_WEB", "127.0.0.1:" + web.Port);
            try
            {
                Program.PlaceStart();
                var start = UnityEngine.Object.FindObjectOfType<StartScreen>();
                // Frames run until the message shows, then a little longer for the version's answer.
                RcServer.Pump(() => { EngineLoop.Tick(0.02f); return start.m_message.gameObject.activeSelf; });
                int frames = 0;
                RcServer.Pump(() => { EngineLoop.Tick(0.02f); return ++frames == 40; });
                Assert.Equal("Servers restart at noon", start.m_messageText.text);
                Assert.False(start.m_connectFauledDlg.gameObject.activeSelf);
                Assert.False(start.m_loginFauled.gameObject.activeSelf);

                start.OnPressCloseMessage();
                Assert.False(start.m_messageText.gameObject.activeInHierarchy);
            }
            finally
            {
                Environment.SetEnvironmentVariable("UNITY_STANDIN_WEB", null);
                EngineLoop.Reset();
            }
        }

        /// <summary>
        /// A lobby that takes the connection and has not yet answered the login: past the 25 s
        /// of the connect's wait the start shows no connect-failed dialog.
        /// </summary>
        [Fact]
        public void AConnectionWhoseLoginIsStillUnansweredShowsNoConnectFailedDialog()
        {
            RcServer.Connect();
            var web = new Server.Web(0);
            web.Start();
            Environment.SetEnvironmentVariable("UNITY_STANDIN_WEB", "127.0.0.1:" + web.Port);
            var mute = new TcpListener(IPAddress.Loopback, 0);
            mute.Start();
            RcClient.Instance.Disconnect();
            GameSettings.SaveSetting(data => { data.m_host = "127.0.0.1:" + ((IPEndPoint)mute.LocalEndpoint).Port; return data; });
            RcClient.Instance.Init();
            try
            {
                Program.PlaceStart();
                var start = UnityEngine.Object.FindObjectOfType<StartScreen>();
                EngineLoop.Tick(0.1f);
                start.OnPressLoginFromNative();
                RcServer.Pump(() => { EngineLoop.Tick(0.1f); return RcClient.Instance.ConnectState == ERcConnectState.CONNECT; });
                EngineLoop.Run(30, 0.1f);
                Assert.False(start.m_connectFauledDlg.gameObject.activeSelf);
            }
            finally
            {
                Environment.SetEnvironmentVariable("UNITY_STANDIN_WEB", null);
                EngineLoop.Reset();
                mute.Stop();
                // The next test connects to the server stand-in again.
                RcClient.Instance.Disconnect();
                RcClient.Instance.Init();
            }
        }

        /// <summary>
        /// The regular hosts' names do not resolve here, so no ping answers: each host is still
        /// listed for the server choice.
        /// </summary>
        [Fact]
        public void TheBestServerSearchListsEveryRegularHost()
        {
            try
            {
                Dictionary<string, HostInfo> hosts = null;
                EngineLoop.Place<ServerManager>().FindBestServerByPing((best, all) => hosts = all);
                EngineLoop.Run(11, 0.1f);
                Assert.Equal(new[] { "ru.gamehost.example", "us.gamehost.example" }, hosts.Keys.OrderBy(host => host));
            }
            finally
            {
                EngineLoop.Reset();
            }
        }
    }

    /// <summary>
    /// The general UI scripts that the screens share: the dialogs' manager, the tooltip and the
    /// animated button.
    /// </summary>
    [Collection("Rc")]
    public class UiScriptTests
    {
        [Fact]
        public void ClosingTheCurrentModalWindowWhileNoneIsOpenDoesNothing()
        {
            try
            {
                DailyTests.PlaceUi();
                UIManager.Instance().CloseCurrentModalWindow();
            }
            finally
            {
                EngineLoop.Reset();
            }
        }

        /// <summary>
        /// Full for its hold time, then it fades out, never rising on the way, and goes.
        /// </summary>
        [Fact]
        public void AShownTooltipFadesOutAfterItsHoldTime()
        {
            try
            {
                var tooltip = EngineLoop.Place<Tooltip>();
                Tooltip.Show(tooltip);
                var alphas = new List<float>();
                for (int frame = 0; frame < 200 && tooltip.gameObject.activeSelf; frame++)
                {
                    EngineLoop.Tick(0.05f);
                    alphas.Add(tooltip.m_canvasGroup.alpha);
                }
                Assert.False(tooltip.gameObject.activeSelf);
                Assert.Equal(1f, alphas[0]);
                Assert.True(alphas.Last() < 0.2f);
                Assert.True(alphas.Zip(alphas.Skip(1), (before, after) => after <= before).All(down => down));
            }
            finally
            {
                EngineLoop.Reset();
            }
        }

        /// <summary>
        /// Disabled while its animation sprite shows, then enabled again: its own sprite still
        /// comes back every second.
        /// </summary>
        [Fact]
        public void AnAnimatedButtonDisabledOnItsAnimationSpriteStillShowsItsOwnAgain()
        {
            try
            {
                var button = EngineLoop.Prefab<AnimateBtn>();
                var image = button.gameObject.AddComponent<Image>();
                var own = image.sprite = Sprite.Create(null, new Rect(), Vector2.zero);
                button.m_animSprite = Sprite.Create(null, new Rect(), Vector2.zero);
                EngineLoop.Activate(button);
                EngineLoop.Run(0.75f, 0.05f);
                Assert.Same(button.m_animSprite, image.sprite);

                button.gameObject.SetActive(false);
                button.gameObject.SetActive(true);
                EngineLoop.Run(1.25f, 0.05f);
                Assert.Same(own, image.sprite);
            }
            finally
            {
                EngineLoop.Reset();
            }
        }
    }
}
