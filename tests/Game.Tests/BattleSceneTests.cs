using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Allevik;
using Core;
using ExitGames.Client.Photon;
using LevelObjects;
using MMO.Client.Unity;
using MMO.Client.Unity.Allevik;
using MMO.Client.Unity.Items;
using MMO.Client.Unity.World.Objects;
using MMO.Client.Unity.World.Rules;
using MMO.Common;
using UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Login = MMO.Client.Unity.Operations.Login;
using TryPickUp = MMO.Client.Unity.Operations.TryPickUp;

namespace Game.Tests
{
    /// <summary>
    /// The level's objects in a battle against the server stand-in: the lobby's hint and the
    /// briefing, drops and the bonus generator, the bases, the interactors.
    /// </summary>
    [Collection("Rc")]
    public class BattleSceneTests : IDisposable
    {
        private class Listener : IGameListener
        {
            public MyItem Player;
            public readonly List<Item> Added = new List<Item>();

            public bool IsDebugLogEnabled { get { return false; } }
            public void LogDebug(NetGame game, string message) { }
            public void LogError(NetGame game, string message) { }
            public void OnConnect(NetGame game) { }
            public void OnSpawnLocalPlayer(NetGame game, Item item, string strPrefabName, Vector3 pos) { Player = (MyItem)item; }
            public void OnDisconnect(NetGame game, StatusCode returnCode) { }
            public void OnItemAdded(NetGame game, Item item)
            {
                Added.Add(item);
                item.OnGetDamage += (target, damage) => { };
            }
            public void OnItemRemoved(NetGame game, Item item) { }
            public void OnSceneObjectAdded(SceneObjectWrapper so) { }
            public void ShowKillInfo(NetGame game, string killer, string target, bool killerIsAi, bool targetIsAi) { }
            public void OnGameEnd(int iWinnerTeam, List<PlayerInfo> arPlayersInfo) { }
        }

        private readonly Server.Host m_server = new Server.Host(0);
        private readonly Listener m_listener = new Listener();
        private readonly Server.Account m_account;
        private NetGame m_game;

        static BattleSceneTests()
        {
            var data = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "mmo-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("UNITY_STANDIN_DATA", data);
        }

        public BattleSceneTests()
        {
            m_account = m_server.Lobby.AddAccount("scout", "secret");
            m_server.Start();
        }

        public void Dispose()
        {
            RcClient.Instance.Disconnect();
            RcClient.Instance.Init();
            EngineLoop.Reset();
            m_server.Stop();
        }

        private void Pump(Func<bool> done, int timeoutMs = 10000)
        {
            var watch = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(watch.ElapsedMilliseconds < timeoutMs, "timed out");
                RcClient.Instance.OnUpdate();
                if (m_game != null)
                    m_game.OnUpdate();
                EngineLoop.Tick(0.02f);
                System.Threading.Thread.Sleep(5);
            }
        }

        private void LogIn()
        {
            GameSettings.SaveSetting(data => { data.m_host = "127.0.0.1:" + m_server.Port; return data; });
            RcClient.Instance.Init();
            var rc = RcClient.Instance.Rc;
            Assert.True(RcClient.Instance.Connect());
            Pump(() => RcClient.Instance.ConnectState == ERcConnectState.CONNECT);
            bool bLoggedIn = false;
            Login.SendRequest(rc, rc.Guid, "scout", MMO.Common.Utils.String.Hash("secret"), "device", "info", MMO.Common.Operations.Login.ELoginFrom.Android,
                (handler, ret) => bLoggedIn = true);
            Pump(() => bLoggedIn);
        }

        /// <summary>
        /// Enters the battle asked for in vehicle 2, in the level's world; gives the bot, stopped.
        /// </summary>
        private ForeignItem EnterBattle()
        {
            LogIn();
            string host = null;
            RcClient.Instance.Rc.OnRequestJoinGame += (h, level) => host = h;
            MMO.Client.Unity.Operations.GameRequest.SendRequest(RcClient.Instance.Rc, 2);
            Pump(() => host != null);
            m_game = new NetGame(m_listener, new GameSettings { ServerAddress = host, ApplicationName = "MMO" });
            Assert.True(m_game.Init(new Peer(m_game, ConnectionProtocol.Udp, false)));
            Pump(() => m_game.State == MMO.Client.Unity.GameStates.GameState.Connected);
            Battle.PlaceWorld();
            Pump(() => m_game.Scene != null);
            m_game.EnterToWorld();
            Pump(() => m_listener.Player != null && m_listener.Player.Team != 0 && m_listener.Added.Any(item => item.IsAi));
            var bot = (ForeignItem)m_listener.Added.First(item => item.IsAi);
            MMO.Client.Unity.Operations.Cl2Sv_ChangeAiState.SendRequest(m_game, bot.Id, MMO.Common.Operations.EChangeAiStateType.Run, 0, "", null);
            Pump(() => !m_server.World.Find(bot.Id).Running);
            Pump(() => bot.Position.x == m_server.World.Find(bot.Id).X);
            return bot;
        }

        private static int Hp(Item item)
        {
            return (int)item.Property[(byte)ItemFields.Hp];
        }

        private static bool Success(IOperationHandler handler)
        {
            return ((TryPickUp.Handler)handler).Response.m_bSuccess;
        }

        [Fact]
        public void TheLobbyShowsAHintAndTheBriefingTurnsItsSlides()
        {
            Battle.PlaceFactory();
            UnityEngine.Events.UnityAction<Scene, LoadSceneMode> place = (scene, mode) =>
            {
                if (scene.name == "Lobby")
                    Lobby.Place();
                else
                    Battle.Place(scene.name);
            };
            SceneManager.sceneLoaded += place;
            try
            {
                // The Start scene's manager, which loads the level when the lobby is connected, and a
                // label of its own, which loads the texts.
                Program.Label(EngineLoop.Place<UIManager>().transform, "START_SCREEN.TITLE");
                LogIn();
                // The hangar's selected slot, which holds the account's vehicle.
                RcClient.Instance.Rc.VehicleSlots.Add(1);
                HangarController.SelectedSlot = 0;
                SceneManager.LoadScene("Lobby");
                EngineLoop.Tick(0.02f);
                var hints = new[] { 1, 2, 3 }.Select(i => LocalizedText.GetText("LOBBY.HINT_" + i)).ToList();
                Assert.Single(EngineLoop.ActiveTexts().Intersect(hints));

                // The lobby asks for the battle and the level loads, with its briefing.
                Pump(() => UnityEngine.Object.FindObjectOfType<BrifingScreen>() != null);
                var briefing = UnityEngine.Object.FindObjectOfType<BrifingScreen>();
                var slides = new[] { LocalizedText.GetText("BRIEFING.SLIDE_1"), LocalizedText.GetText("BRIEFING.SLIDE_2") };
                Assert.Equal(new[] { slides[0] }, EngineLoop.ActiveTexts().Intersect(slides));
                briefing.OnPressNext();
                Assert.Equal(new[] { slides[1] }, EngineLoop.ActiveTexts().Intersect(slides));
                briefing.OnPressNext();
                Assert.Equal(new[] { slides[0] }, EngineLoop.ActiveTexts().Intersect(slides));
                briefing.OnPressPrev();
                Assert.Equal(new[] { slides[1] }, EngineLoop.ActiveTexts().Intersect(slides));
            }
            finally
            {
                SceneManager.sceneLoaded -= place;
                Core.Game.Instance.EndGame();
                EngineLoop.Reset();
            }
        }

        [Fact]
        public void ARepairKitHealsTheTankThatTakesItAndTheGeneratorsShieldKeepsShotsOffTillItComesBack()
        {
            var bot = EnterBattle();
            var player = m_listener.Player;
            var avatar = m_server.World.Find(player.Id);
            Pump(() => m_listener.Added.OfType<Drop>().Any());
            var drop = m_listener.Added.OfType<Drop>().First();
            Assert.Equal(Server.World.RepairCount, drop.m_dropCount);

            // As DropView does when the tank drives into it.
            avatar.Properties[(byte)ItemFields.Hp] = 50;
            bool bPicked = false;
            TryPickUp.SendRequest(m_game, player, drop.Id, (handler, ret) => bPicked = Success(handler));
            Pump(() => bPicked && drop.IsDestroyed && Hp(player) == 80);
            bool? bAgain = null;
            TryPickUp.SendRequest(m_game, player, drop.Id, (handler, ret) => bAgain = Success(handler));
            Pump(() => bAgain != null);
            Assert.False(bAgain);

            // As BonusGenerator does: its bonus, the shield, goes to the tank; shots do nothing to
            // it while it lasts; the bonus comes back after the cooldown.
            var generator = UnityEngine.Object.FindObjectsOfType<SceneObjectWrapper>().First(o => o.Id == Server.World.GeneratorId);
            Pump(() => (bool)generator.GetProperty((byte)ItemFields.HaveBonus));
            m_server.World.BonusCooldownMs = 1000;
            int interactor = 0;
            player.AddInteractor += (item, id, instance) => interactor = id;
            TryPickUp.SendRequest(m_game, player, generator, null);
            Pump(() => interactor == Server.World.ShieldInteractorId && !(bool)generator.GetProperty((byte)ItemFields.HaveBonus));
            bAgain = null;
            TryPickUp.SendRequest(m_game, player, generator, (handler, ret) => bAgain = Success(handler));
            Pump(() => bAgain != null);
            Assert.False(bAgain);

            var botAvatar = m_server.World.Find(bot.Id);
            long last = botAvatar.LastAttackMs;
            Pump(() => { bot.TryAttack(bot.Position, player.Position - bot.Position); return botAvatar.LastAttackMs != last; });
            Assert.Equal(80, avatar.Properties[(byte)ItemFields.Hp]);
            Pump(() => (bool)generator.GetProperty((byte)ItemFields.HaveBonus));
        }

        [Fact]
        public void ShotsLowerTheEnemyBasesHpUntilItDiesAndPassTheirOwn()
        {
            EnterBattle();
            var player = m_listener.Player;
            var bases = UnityEngine.Object.FindObjectsOfType<Destroyable>();
            Pump(() => bases.All(b => b.hpMax == Server.World.BaseHp));
            var enemy = bases.Single(b => b.teamId != player.Team);
            var own = bases.Single(b => b.teamId == player.Team);

            var from = player.Position;
            Assert.True(player.TryAttack(from, own.transform.position - from));
            // Fired again until the server's cooldown lets a shot through.
            Pump(() => { player.TryAttack(from, enemy.transform.position - from); return enemy.hp < Server.World.BaseHp; });
            Assert.Equal(Server.World.BaseHp - 10, enemy.hp);
            Assert.Equal(Server.World.BaseHp, own.hp);

            m_server.World.FindObject(enemy.Id).Properties[(byte)ItemFields.Hp] = 5;
            Pump(() => { player.TryAttack(from, enemy.transform.position - from); return enemy.isDead; });
            Pump(() => !enemy.gameObject.activeSelf);
            Assert.Equal(0, enemy.hp);
        }

        [Fact]
        public void TheRepairKitEquipmentHealsTheTankWhichShowsTheRepairUntilItEnds()
        {
            // The battle vehicle carries one repair kit and no ammo: using it is no shot that spends
            // the last ammo.
            var vehicle = m_account.AddVehicle(2, false);
            vehicle.SlotTypes[0] = 2;
            vehicle.SlotCounts[0] = 1;
            // The level's interactor views, in the factory that the views use (made by an earlier test
            // where one ran before).
            Battle.PlaceFactory();
            Factory.Instance.m_interactors = ((Factory)Resources.Load("ObjectsFactory")).m_interactors;
            EnterBattle();
            var player = m_listener.Player;
            Pump(() => player.EquipmentWeapons.ContainsKey(2));
            var view = new GameObject("tank").AddComponent<LevelObjects.ItemView>();
            view.AttachTo(player);
            m_server.World.InteractorMs = 1000;
            m_server.World.Find(player.Id).Properties[(byte)ItemFields.Hp] = 50;

            // As EquipmentBattleController's bonus button does.
            Assert.True(player.EquipmentWeapons[2].TryAttack(player.Position, Vector3.forward));
            Pump(() => view.GetComponentInChildren<InteractorView>() != null && Hp(player) == 80);
            Assert.Equal(Server.World.RepairInteractorId, view.GetComponentInChildren<InteractorView>().InteractorId);
            Assert.Equal(0, vehicle.SlotCounts[0]);
            Assert.Equal(EItemStates.Idle, m_server.World.Find(player.Id).State);
            Pump(() => view.GetComponentInChildren<InteractorView>() == null);
        }
    }
}
