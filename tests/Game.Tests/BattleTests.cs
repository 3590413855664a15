using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Allevik;
using Core;
using ExitGames.Client.Photon;
using MMO.Client.Unity;
using MMO.Client.Unity.Allevik;
using MMO.Client.Unity.Items;
using MMO.Client.Unity.World.Objects;
using MMO.Client.Unity.World.Rules;
using MMO.Common;
using UnityEngine;
using Xunit;
using Login = MMO.Client.Unity.Operations.Login;

namespace Game.Tests
{
    /// <summary>
    /// What the battle tests share: a server stand-in of their own with one account, the lobby's
    /// login, and a battle joined and entered as the Lobby and the level do.
    /// </summary>
    public abstract class BattleHarness : IDisposable
    {
        protected class Listener : IGameListener
        {
            public MyItem Player;
            public readonly List<Item> Added = new List<Item>();
            public readonly List<EItemStates> PlayerStates = new List<EItemStates>();
            public bool Ended;

            public bool IsDebugLogEnabled { get { return false; } }
            public void LogDebug(NetGame game, string message) { }
            public void LogError(NetGame game, string message) { }
            public void OnConnect(NetGame game) { }
            public void OnSpawnLocalPlayer(NetGame game, Item item, string strPrefabName, Vector3 pos)
            {
                Player = (MyItem)item;
                Player.StateChanged += (state, old) => PlayerStates.Add(state);
            }
            public void OnDisconnect(NetGame game, StatusCode returnCode) { }
            public void OnItemAdded(NetGame game, Item item)
            {
                Added.Add(item);
                // As the tanks' views do; the client calls it on every damage.
                item.OnGetDamage += (target, damage) => { };
            }
            public void OnItemRemoved(NetGame game, Item item) { }
            public void OnSceneObjectAdded(SceneObjectWrapper so) { }
            public void ShowKillInfo(NetGame game, string killer, string target, bool killerIsAi, bool targetIsAi) { }
            public void OnGameEnd(int iWinnerTeam, List<PlayerInfo> arPlayersInfo) { Ended = true; }
        }

        protected readonly Server.Host m_server = new Server.Host(0);
        protected readonly Listener m_listener = new Listener();
        protected readonly Server.Account m_account;
        protected NetGame m_game;
        protected string m_level;
        private bool m_bLoggedIn;

        static BattleHarness()
        {
            var data = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "mmo-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("UNITY_STANDIN_DATA", data);
        }

        protected BattleHarness(string login)
        {
            m_account = m_server.Lobby.AddAccount(login, "secret");
            m_server.Start();
        }

        public virtual void Dispose()
        {
            // The next test starts from a lobby connection not yet made.
            RcClient.Instance.Disconnect();
            RcClient.Instance.Init();
            EngineLoop.Reset();
            m_server.Stop();
        }

        protected void Pump(Func<bool> done, int timeoutMs = 10000)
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

        /// <summary>
        /// Logs the account in to the lobby server, as the start screen does.
        /// </summary>
        protected void LogIn()
        {
            GameSettings.SaveSetting(data => { data.m_host = "127.0.0.1:" + m_server.Port; return data; });
            RcClient.Instance.Init();
            var rc = RcClient.Instance.Rc;
            Assert.True(RcClient.Instance.Connect());
            Pump(() => RcClient.Instance.ConnectState == ERcConnectState.CONNECT);
            bool bLoggedIn = false;
            Login.SendRequest(rc, rc.Guid, m_account.Login, MMO.Common.Utils.String.Hash("secret"), "device", "info", MMO.Common.Operations.Login.ELoginFrom.Android,
                (handler, ret) => bLoggedIn = true);
            Pump(() => bLoggedIn);
            m_bLoggedIn = true;
        }

        /// <summary>
        /// Logs in, unless the test did, and asks for a battle in vehicle 2 as the Lobby does;
        /// gives the game server's address.
        /// </summary>
        protected string Join()
        {
            if (!m_bLoggedIn)
                LogIn();
            var rc = RcClient.Instance.Rc;
            string host = null;
            rc.OnRequestJoinGame += (h, level) => { host = h; m_level = level; };
            MMO.Client.Unity.Operations.GameRequest.SendRequest(rc, 2);
            Pump(() => host != null);
            return host;
        }

        /// <summary>
        /// Enters the world of the battle asked for, with the bot's properties in.
        /// </summary>
        protected ForeignItem EnterBattle()
        {
            string host = Join();
            m_game = new NetGame(m_listener, new GameSettings { ServerAddress = host, ApplicationName = "MMO" });
            Assert.True(m_game.Init(new Peer(m_game, ConnectionProtocol.Udp, false)));
            Pump(() => m_game.State == MMO.Client.Unity.GameStates.GameState.Connected);
            // The level's world, as the level loaded on the connection holds it.
            Battle.PlaceWorld();
            Pump(() => m_game.Scene != null);
            m_game.EnterToWorld();
            Pump(() => m_listener.Player != null && m_listener.Player.Team != 0 && m_listener.Added.Any(item => item.IsAi));
            var bot = (ForeignItem)m_listener.Added.First(item => item.IsAi);

            // Stopped, as a bot's state machine stops it to aim.
            MMO.Client.Unity.Operations.Cl2Sv_ChangeAiState.SendRequest(m_game, bot.Id, MMO.Common.Operations.EChangeAiStateType.Run, 0, "", null);
            Pump(() => !m_server.World.Find(bot.Id).Running);
            Pump(() => bot.Position.x == m_server.World.Find(bot.Id).X);
            return bot;
        }

        /// <summary>
        /// A battle entered and its match ended at once by the server, the bot killed first for a
        /// win; the end reaches the client through NetGame, as in a match.
        /// </summary>
        protected void EndBattle(bool bWin)
        {
            var bot = EnterBattle();
            if (bWin)
                KillBot(m_listener.Player, bot);
            long matchMs = Server.World.MatchMs;
            Server.World.MatchMs = 0;
            try
            {
                Pump(() => m_listener.Ended);
            }
            finally
            {
                Server.World.MatchMs = matchMs;
            }
        }

        /// <summary>
        /// The player's shots until the bot, at its last hp, dies.
        /// </summary>
        protected void KillBot(MyItem player, Item bot)
        {
            var avatar = m_server.World.Find(bot.Id);
            avatar.Properties[(byte)ItemFields.Hp] = 5;
            // Fired again until the server's cooldown lets a shot through.
            Pump(() => { player.TryAttack(player.Position, bot.Position - player.Position); return avatar.State == EItemStates.Death; });
        }

        protected static int Hp(Item item)
        {
            return (int)item.Property[(byte)ItemFields.Hp];
        }
    }

    [Collection("Rc")]
    public class BattleTests : BattleHarness
    {
        public BattleTests() : base("gunner")
        {
            m_account.Xp = 250;
        }

        [Fact]
        public void MatchmakingEntersTheWorldWithTheAccountsTankAndABotOfTheOtherTeam()
        {
            var bot = EnterBattle();

            Assert.Equal(Server.World.Name, m_level);
            var player = m_listener.Player;
            Assert.Equal(m_account.Name, player.Name);
            Assert.Equal(250, player.Xp);
            Assert.Equal(2, (int)player.Property[(byte)ItemFields.VehicleId]);
            Assert.Equal(3 - player.Team, bot.Team);
        }

        [Fact]
        public void AShotLowersTheTargetsHpAsDamage()
        {
            var bot = EnterBattle();
            var player = m_listener.Player;
            int damage = 0;
            bot.OnGetDamage += (item, value) => damage = value;
            int hp = Hp(bot);

            var from = player.Position;
            Assert.True(player.TryAttack(from, bot.Position - from));
            Pump(() => Hp(bot) < hp && damage != 0);
            Assert.Equal(hp - 10, Hp(bot));
            Assert.Equal(10, damage);
        }

        [Fact]
        public void ADeadPlayerComesBackWhenTheCountEndsAndEarlierForMoney()
        {
            var bot = EnterBattle();
            var player = m_listener.Player;
            m_server.World.RespawnPlayerMs = 500;
            Action killByBot = () =>
            {
                m_listener.PlayerStates.Clear();
                m_server.World.Find(player.Id).Properties[(byte)ItemFields.Hp] = 5;
                // Fired again until the server's cooldown lets a shot through.
                Pump(() => { bot.TryAttack(bot.Position, player.Position - bot.Position); return m_listener.PlayerStates.Contains(EItemStates.Death); });
            };

            killByBot();
            // The vehicle chosen in RespTimeDlg comes back.
            MMO.Client.Unity.Operations.Cl2Sv_TryToChangeVehicle.SendRequest(m_game, 1, null);
            Pump(() => m_listener.PlayerStates.Last() == EItemStates.Idle);
            Assert.Equal(1, (int)player.Property[(byte)ItemFields.VehicleId]);
            Assert.Equal(StaticDb.Instance.vehicle[1].hardness.Value, Hp(player));

            // Early: before the count ends, for the price, which the client hears of.
            m_server.World.RespawnPlayerMs = 60000;
            m_account.Money = 3;
            RcClient.Instance.Rc.Money = 3;
            killByBot();
            MMO.Client.Unity.Operations.Cl2Sv_TryToRespawn.SendRequest(m_game, null);
            Pump(() => m_listener.PlayerStates.Last() == EItemStates.Idle);
            Pump(() => RcClient.Instance.Rc.Money == 1);

            // Short of money, it stays dead.
            killByBot();
            bool bAnswered = false;
            MMO.Client.Unity.Operations.Cl2Sv_TryToRespawn.SendRequest(m_game, (handler, ret) => bAnswered = true);
            Pump(() => bAnswered);
            Assert.Equal(EItemStates.Death, m_listener.PlayerStates.Last());
            Assert.Equal(1, RcClient.Instance.Rc.Money);
        }
    }

    /// <summary>
    /// A bot's state machine and its states on tanks placed by hand: the bot of team 1 and the tanks
    /// around it, their bodies tagged "Player" as the level's are.
    /// </summary>
    [Collection("Rc")]
    public class NpcTests : IDisposable
    {
        /// <summary>
        /// A state that only notes its entries and exits.
        /// </summary>
        private class Noted : Npc.NpcState
        {
            private readonly string m_name;
            private readonly List<string> m_notes;

            public Noted(Npc.NpcStateMachine machine, string name, List<string> notes) : base(machine)
            {
                m_name = name;
                m_notes = notes;
            }

            public override void Enter() { m_notes.Add("enter " + m_name); }
            public override void Exit() { m_notes.Add("exit " + m_name); }
            public override void Update() { }
        }

        private readonly List<string> m_notes = new List<string>();
        // No server: the bot's requests go nowhere.
        private readonly NetGame m_game = new NetGame(null, null);

        public void Dispose()
        {
            EngineLoop.Reset();
        }

        /// <summary>
        /// A tank of the team at the place, its body two units across.
        /// </summary>
        private LevelObjects.ForeignPlayer Tank(int team, float x, float y, float z)
        {
            var tank = new GameObject("tank").AddComponent<LevelObjects.ForeignPlayer>();
            tank.gameObject.tag = "Player";
            tank.gameObject.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
            tank.transform.position = new Vector3(x, y, z);
            var item = new ForeignItem("tank", EItemType.Avatar, m_game, null, null);
            item.OnSetPropertiesFromSv(new Dictionary<byte, object> { { (byte)ItemFields.Team, team } }, 1);
            tank.AttachTo(item);
            return tank;
        }

        /// <summary>
        /// The bot at the height, with its view's bullet spawn; its machine ticks at every Update, its
        /// idle state noted.
        /// </summary>
        private Npc.NpcStateMachine Bot(float y)
        {
            var bot = Tank(1, 0, y, 0);
            var view = new GameObject("view").AddComponent<LevelObjects.TankView>();
            view.transform.SetParent(bot.transform, false);
            view.m_bulletSpawn = view.transform;
            var machine = new Npc.NpcStateMachine(bot, 0);
            machine.RegisterState(Npc.NpcStates.Idle, new Noted(machine, "idle", m_notes));
            machine.RegisterState(Npc.NpcStates.Looking, new Npc.NpcLooking(machine));
            machine.RegisterState(Npc.NpcStates.Attack, new Npc.NpcAttack(machine));
            return machine;
        }

        /// <summary>
        /// The looking state's two ticks: the aims in range, then the target.
        /// </summary>
        private static Transform Look(Npc.NpcStateMachine machine)
        {
            machine.ChangeState(Npc.NpcStates.Looking);
            machine.Update();
            machine.Update();
            return machine.m_target;
        }

        [Fact]
        public void AStateIsLeftBeforeTheNextEnters()
        {
            var machine = new Npc.NpcStateMachine(null, 0);
            foreach (byte id in new byte[] { 0, 1, 2 })
                machine.RegisterState(id, new Noted(machine, id.ToString(), m_notes));

            machine.ChangeState(0);
            machine.ChangeState(1);
            machine.ChangeState(2);
            Assert.Equal(new[] { "enter 0", "exit 0", "enter 1", "exit 1", "enter 2" }, m_notes);
        }

        [Fact]
        public void ABotOnAHillTakesTheNearestEnemyInItsSight()
        {
            // Both on the hill with it: first in its list a farther enemy, then a nearer one.
            var machine = Bot(10);
            Tank(2, 0, 10, 30);
            var nearer = Tank(2, 10, 10, 0);

            Assert.Same(nearer.transform, Look(machine));
        }

        [Fact]
        public void ABotTakesNoTeammateThatStandsInItsSightOfAnEnemy()
        {
            // A teammate stands between the bot and the nearer of two enemies.
            var machine = Bot(0);
            var enemy = Tank(2, 0, 0, 30);
            Tank(2, 10, 0, 0);
            Tank(1, 5, 0, 0);

            Assert.Same(enemy.transform, Look(machine));
        }

        [Fact]
        public void ABotOnAHillKeepsFiringAtAnEnemyInItsSight()
        {
            var machine = Bot(10);
            machine.m_target = Tank(2, 0, 10, 20).transform;
            machine.m_targetType = Npc.TargetType.Npc;
            machine.ChangeState(Npc.NpcStates.Attack);

            // The look, then the shots until its aim is kept long enough.
            for (int i = 0; i < 12; i++)
                machine.Update();
            Assert.DoesNotContain("enter idle", m_notes);
        }
    }
}
