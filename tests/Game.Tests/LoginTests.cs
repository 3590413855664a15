using System;
using System.Diagnostics;
using System.IO;
using Allevik;
using Core;
using MMO.Client.Unity.Allevik;
using MMO.Common;
using MMO.Common.Operations;
using UI;
using UnityEngine;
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
    }
}
