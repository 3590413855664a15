using System;
using System.Diagnostics;
using System.IO;
using Allevik;
using Core;
using MMO.Client.Unity.Allevik;
using MMO.Common;
using MMO.Common.Operations;
using Xunit;
using Login = MMO.Client.Unity.Operations.Login;

namespace Game.Tests
{
    [Collection("Rc")]
    public class LoginTests
    {
        static LoginTests()
        {
            var data = Path.Combine(Path.GetTempPath(), "mmo-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("UNITY_STANDIN_DATA", data);
        }

        private static Login.Handler LogIn(string login, string password)
        {
            Login.Handler answered = null;
            var rc = RcClient.Instance.Rc;
            Login.SendRequest(rc, rc.Guid, login, MMO.Common.Utils.String.Hash(password), "device", "info", MMO.Common.Operations.Login.ELoginFrom.Android,
                (handler, ret) => answered = (Login.Handler)handler);
            Pump(() => answered != null);
            return answered;
        }

        private static void Pump(Func<bool> done)
        {
            var watch = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(watch.ElapsedMilliseconds < 10000, "timed out");
                RcClient.Instance.OnUpdate();
                System.Threading.Thread.Sleep(5);
            }
        }

        [Fact]
        public void TheRightPasswordFillsTheAccountAndAWrongOneIsRefused()
        {
            var server = new Server.Host(0);
            var account = server.Lobby.AddAccount("tanker", "secret");
            server.Start();
            try
            {
                GameSettings.SaveSetting(data => { data.m_host = "127.0.0.1:" + server.Port; return data; });
                RcClient.Instance.Settings.ServerAddress = GameSettings.SettingsDataStorage.m_host;
                Assert.True(RcClient.Instance.Connect());
                Pump(() => RcClient.Instance.ConnectState == ERcConnectState.CONNECT);

                Assert.Equal(ELoginType.eNOT_FOUND_ACCOUNT, LogIn("tanker", "wrong").Response.m_eLoginType);
                Assert.NotEqual(account.Id, RcClient.Instance.Rc.AccountId);

                Assert.Equal(ELoginType.eNORMAL, LogIn("tanker", "secret").Response.m_eLoginType);
                var rc = RcClient.Instance.Rc;
                Assert.Equal(account.Id, rc.AccountId);
                Assert.Equal(account.Token, rc.Token);
                Assert.Equal(account.Name, rc.UserName);
                Assert.Equal(account.Golds, rc.Golds);
                Assert.Equal(account.Guid, rc.Guid);
            }
            finally
            {
                server.Stop();
            }
        }
    }
}
