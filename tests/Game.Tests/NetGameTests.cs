/*
 * Runs real client games against a local server host and checks what their listener callbacks
 * receive. It also checks the client library's scene objects, object pool and damage frames. A
 * NetGame only moves forward when Pump calls OnUpdate on it, every 5 ms, until a condition holds
 * or 10 s pass, so a game that the waiting code does not pass in hears nothing. Listener records
 * the spawned local player and the items added and removed, so the tests can wait on them.
 * Parallel test runs are switched off for the whole assembly, so tests of different classes never
 * run at once.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ExitGames.Client.Photon;
using MMO.Client.Unity;
using MMO.Client.Unity.Allevik;
using MMO.Client.Unity.Items;
using MMO.Client.Unity.World;
using MMO.Client.Unity.World.Objects;
using MMO.Client.Unity.World.Rules;
using MMO.Common;
using UnityEngine;
using Utils;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public class NetGameTests
    {
        /// <summary>
        /// Records only the callbacks the tests wait on; every other callback is accepted and
        /// ignored.
        /// </summary>
        private class Listener : IGameListener
        {
            /// <summary>
            /// Null until OnSpawnLocalPlayer fires, which the tests wait for before reading it.
            /// </summary>
            public Item Spawned;
            /// <summary>
            /// Items in the order the game reported them; the two-client test reads the second
            /// entry as the other client's item.
            /// </summary>
            public readonly List<Item> Added = new List<Item>();
            public readonly List<Item> Removed = new List<Item>();

            public bool IsDebugLogEnabled { get { return false; } }
            public void LogDebug(NetGame game, string message) { }
            public void LogError(NetGame game, string message) { }
            public void OnConnect(NetGame game) { }
            public void OnSpawnLocalPlayer(NetGame game, Item item, string strPrefabName, Vector3 pos) { Spawned = item; }
            public void OnDisconnect(NetGame game, StatusCode returnCode) { }
            public void OnItemAdded(NetGame game, Item item) { Added.Add(item); }
            public void OnItemRemoved(NetGame game, Item item) { Removed.Add(item); }
            public void OnSceneObjectAdded(SceneObjectWrapper so) { }
            public void ShowKillInfo(NetGame game, string killer, string target, bool killerIsAi, bool targetIsAi) { }
            public void OnGameEnd(int iWinnerTeam, List<PlayerInfo> arPlayersInfo) { }
        }

        /// <summary>
        /// Connects to the loopback address at the given port and waits, pumping only this game,
        /// until its state is Connected; a failed Init fails the test at once.
        /// </summary>
        private static NetGame Connect(Listener listener, int port)
        {
            var game = new NetGame(listener, new NetSettings { ServerAddress = "127.0.0.1:" + port, ApplicationName = "MMO" });
            Assert.True(game.Init(new Peer(game, ConnectionProtocol.Udp, false)));
            Pump(() => game.State == MMO.Client.Unity.GameStates.GameState.Connected, game);
            return game;
        }

        /// <summary>
        /// The condition is checked before each round, so one already true returns without updating
        /// any game; a round starting 10000 ms or more after the start fails with "timed out"
        /// instead of hanging.
        /// </summary>
        public static void Pump(Func<bool> done, params NetGame[] games)
        {
            var watch = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(watch.ElapsedMilliseconds < 10000, "timed out");
                foreach (var game in games)
                    game.OnUpdate();
                System.Threading.Thread.Sleep(5);
            }
        }

        /// <summary>
        /// Two clients join one host, each sees the other as a ForeignItem, a move and a look from
        /// one reach the other's copy, and a disconnect removes and destroys that copy.
        /// </summary>
        [Fact]
        public void TwoClientsEnterTheWorldAndSeeEachOtherMove()
        {
            // Built with 0, then read back through server.Port, so the clients connect to whatever
            // port the started host reports.
            var server = new Server.Host(0);
            server.Start();
            try
            {
                // The Rc is not kept: as SocialTests notes, a new Rc makes itself Rc.Instance, so
                // this one, with account 1 and its token, is the instance while the games connect.
                new Rc(null, new NetSettings()) { AccountId = 1, Token = "token" };
                var first = new Listener();
                var game1 = Connect(first, server.Port);
                game1.EnterToWorld();
                Pump(() => first.Spawned != null, game1);
                Assert.IsType<MyItem>(first.Spawned);
                // The team and name get a wait of their own, as the spawn callback can come before
                // they hold 1 and a non-empty name.
                Pump(() => first.Spawned.Team == 1 && first.Spawned.Name != "", game1);

                var second = new Listener();
                var game2 = Connect(second, server.Port);
                game2.EnterToWorld();
                // Both games are pumped together, and the wait ends only when each side has seen
                // two items, its own player and the other's.
                Pump(() => second.Spawned != null && first.Added.Count == 2 && second.Added.Count == 2, game1, game2);
                var foreign = (ForeignItem)first.Added[1];
                Assert.Equal(second.Spawned.Id, foreign.Id);
                Assert.Contains(second.Added, item => item.Id == first.Spawned.Id && item is ForeignItem);

                Vector3 lookedAt = Vector3.zero;
                // Subscribed before the requests go out, so the look event cannot arrive unheard.
                foreign.LookingTo += (item, point) => lookedAt = point;
                second.Spawned.RequestMove(new Vector3(7, 0, 3), new Vector3(1, 0, 0), true);
                second.Spawned.RequestLookToPoint(new Vector3(1, 2, 3));
                // Exact float compares: the wait ends only once the copy's z is exactly 3 and the
                // looked-at point's y exactly 2.
                Pump(() => foreign.Position.z == 3 && lookedAt.y == 2, game1, game2);
                Assert.Equal(7f, foreign.Position.x);

                // Only game1 is pumped from here on, so the removal it sees must come through the
                // server.
                game2.SetDisconnected(StatusCode.Disconnect);
                Pump(() => first.Removed.Count == 1, game1);
                // Same, not Equal: the removed item is the very object that was added, now marked
                // destroyed.
                Assert.Same(foreign, first.Removed[0]);
                Assert.True(foreign.IsDestroyed);
            }
            finally
            {
                // Stopped in finally, so a failed assert still stops the host before the next
                // test.
                server.Stop();
            }
        }
    }

    /// <summary>
    /// The client library's scene objects and pool, each on engine stand-in objects of its own.
    /// </summary>
    public class SceneObjectsTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test and disposes it after, so EngineLoop is reset
        /// between tests.
        /// </summary>
        public void Dispose()
        {
            EngineLoop.Reset();
        }

        /// <summary>
        /// The test later reads pool.Pool["a"], so each prefab's name keys its list in the pool.
        /// </summary>
        private static ObjectInPool Pooled(string name)
        {
            var prefab = EngineLoop.Prefab<ObjectInPool>();
            prefab.name = name;
            return prefab;
        }

        [Fact]
        public void APoolAtItsLimitStillRecyclesAfterAnotherPrefabsUnusedFirstInstanceIsTaken()
        {
            // The test treats 2 as the limit: two instances of a fill it.
            var pool = new ObjectsPool(null, true, 2);
            ObjectInPool a = Pooled("a"), b = Pooled("b");
            // Marked unused at once, b's first instance is free to be handed out again.
            pool.Instantiate(b, Vector3.zero, Quaternion.identity).SetNoUse();
            pool.Instantiate(a, Vector3.zero, Quaternion.identity);
            pool.Instantiate(a, Vector3.zero, Quaternion.identity);
            // At the limit, b's list hands out its unused first instance.
            pool.Instantiate(b, Vector3.zero, Quaternion.identity);

            // A third request for a: the assert shows a's list still holds 2, so an existing a was
            // reused rather than a new one added.
            pool.Instantiate(a, Vector3.zero, Quaternion.identity);
            Assert.Equal(2, pool.Pool["a"].Count);
        }

        [Fact]
        public void TheRulesOnTheScenesRootObjectAreWrittenWithNoParent()
        {
            var scene = new GameObject("Level1").AddComponent<Scene>();
            // The root carries a UniqueId as well as the rules, and the written objects are
            // matched by id below.
            scene.gameObject.AddComponent<UniqueId>();
            scene.m_rules = scene.gameObject.AddComponent<CTF>();

            var written = scene.ToSerialize();
            // Exactly one written object has the rules object's id, and its parentId is -1.
            Assert.Equal(-1, written.objects.Single(o => o.id == written.rulesObjectId).parentId);
        }

        [Fact]
        public void SavingASceneWithoutRulesFailsAndKeepsTheFile()
        {
            var scene = new GameObject("Level1").AddComponent<Scene>();
            // GetTempFileName makes the file; it is filled with known text so any overwrite by
            // Save would show, then deleted in finally.
            string file = System.IO.Path.GetTempFileName();
            try
            {
                System.IO.File.WriteAllText(file, "saved");
                Assert.False(scene.Save(file));
                Assert.Equal("saved", System.IO.File.ReadAllText(file));
            }
            finally
            {
                System.IO.File.Delete(file);
            }
        }

        [Fact]
        public void AFramedObjectWithAnEmptyFrameShowsTheFrameOfItsHp()
        {
            var wall = new GameObject("wall").AddComponent<Destroyable>();
            wall.m_eDamageAnimMode = EDamageAnimMode.FRAMES;
            wall.m_damageEffect = new GameObject("dust").transform;
            // Index 1 is left null as the empty frame; Hp 2 selects index 2, the last one.
            wall.m_hpFrames = new[] { new GameObject("rubble").transform, null, new GameObject("whole").transform };
            // As Scene replicates it in the level's first seconds, without the damage effect.
            wall.InReplication = true;

            // The field is passed as its ItemFields byte; true means the value was taken.
            Assert.True(wall.SetProperty((byte)ItemFields.Hp, 2));
            Assert.False(wall.m_hpFrames[0].gameObject.activeSelf);
            Assert.True(wall.m_hpFrames[2].gameObject.activeSelf);
        }
    }
}
