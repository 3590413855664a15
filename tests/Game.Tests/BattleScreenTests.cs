using System;
using System.Collections.Generic;
using System.Linq;
using Allevik;
using Core;
using MMO.Client.Unity.Allevik;
using MMO.Client.Unity.Items;
using MMO.Common;
using UI;
using UI.Battle;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The battle's screens as the program shows them: the level placed as examples/Start places
    /// it, the battle joined as the Lobby joins it, against a server stand-in of its own.
    /// </summary>
    [Collection("Rc")]
    public class BattleScreenTests : BattleHarness
    {
        /// <summary>
        /// Kept in a field so Dispose can remove this same delegate; a lambda written again there
        /// would be a new delegate and -= would remove nothing. Other scenes, such as MainHangar
        /// after an exit, load without placing.
        /// </summary>
        private readonly UnityEngine.Events.UnityAction<UnityEngine.SceneManagement.Scene, LoadSceneMode> m_place = (scene, mode) =>
        {
            if (scene.name == Server.World.Name)
                Battle.Place(scene.name);
        };

        public BattleScreenTests() : base("screens")
        {
            Battle.PlaceFactory();
            SceneManager.sceneLoaded += m_place;
        }

        public override void Dispose()
        {
            // sceneLoaded is static and outlives this instance: without the -= every later test in
            // the collection would also run this handler on its loads.
            SceneManager.sceneLoaded -= m_place;
            Core.Game.Instance.EndGame();
            base.Dispose();
        }

        /// <summary>
        /// A whole match may pass in a wait: a longer one than the harness's.
        /// </summary>
        private new void Pump(Func<bool> done)
        {
            // Hides the base Pump(Func<bool>) with new, so every Pump(done) in this class,
            // EnterBattle's and those inside lambdas included, gets the longer limit.
            base.Pump(done, 20000);
        }

        /// <summary>
        /// Logs in, asks for a battle in vehicle 2 and enters its level as the Lobby does; gives
        /// the player's item once the bot is in, the bot stopped on the server.
        /// </summary>
        private MyItem EnterBattle()
        {
            EngineLoop.Place<UIManager>();
            LogIn();
            var rc = RcClient.Instance.Rc;
            bool bItems = false;
            MMO.Client.Unity.Operations.Cl2Rc_TryToRefreshItems.SendRequest(rc, (handler, ret) => bItems = true);
            // The join request below is sent only after this reply arrives, so the item refresh is
            // done before the battle is asked for.
            Pump(() => bItems);

            string level = null;
            // Subscribed before GameRequest goes out so the join reply is seen; it starts the net
            // game on the given host and keeps the level name for the load below.
            rc.OnRequestJoinGame += (host, name) =>
            {
                Core.Game.Instance.Init(new GameSettings { ServerAddress = host, ApplicationName = "MMO" });
                level = name;
            };
            MMO.Client.Unity.Operations.GameRequest.SendRequest(rc, 2);
            Pump(() => level != null && Core.Game.Instance.NetGame.State == MMO.Client.Unity.GameStates.GameState.Connected);
            // LoadScene only records the name; the load happens at the start of the next frame
            // Pump runs, and the sceneLoaded handler then places the level.
            SceneManager.LoadScene(level);
            // Waits for the avatar, a non-zero team and the AI item, since the next line looks the
            // bot up by its id.
            Pump(() => Core.Game.Instance.NetGame.Avatar != null && Core.Game.Instance.NetGame.Avatar.Team != 0 && Bot() != null);
            // Stops the bot's server-side run so positions hold still; the radar test turns it
            // back on.
            m_server.World.Find(Bot().Id).Running = false;
            return (MyItem)Core.Game.Instance.NetGame.Avatar;
        }

        private static MMO.Client.Unity.Item Bot()
        {
            Dictionary<string, MMO.Client.Unity.Item> items;
            // Null when there are no avatar items or none is AI; with several AI items the first
            // the dictionary yields is taken.
            return Core.Game.Instance.NetGame.TryGetItems(EItemType.Avatar, out items) ? items.Values.FirstOrDefault(item => item.IsAi) : null;
        }

        [Fact]
        public void TheEndOfAWonMatchShowsVictoryWithTheRewardsAndItsExitGoesToTheHangarWithTheNewBalances()
        {
            var player = EnterBattle();
            var rc = RcClient.Instance.Rc;
            // Balances before the match, so the final check compares what was gained.
            int golds = rc.Golds, money = rc.Money, xp = rc.Xp;
            KillBot(player, Bot());
            long matchMs = Server.World.MatchMs;
            // A zero match length lets the server end the match now; the finally puts the old
            // length back for the later tests even if the wait throws.
            Server.World.MatchMs = 0;
            try
            {
                Pump(() => UnityEngine.Object.FindObjectOfType<GameFinalDlg>() != null);
            }
            finally
            {
                Server.World.MatchMs = matchMs;
            }

            var dialog = UnityEngine.Object.FindObjectOfType<GameFinalDlg>();
            Assert.True(dialog.m_victory.gameObject.activeSelf);
            Assert.False(dialog.m_defeat.gameObject.activeSelf);
            var rows = dialog.GetComponentsInChildren<TeamListElement>();
            Assert.Equal(2, rows.Length);
            // The player's row is the only one with its selected mark shown; Single fails if no
            // row or both rows have it.
            var mine = rows.Single(row => row.m_selected.gameObject.activeSelf);
            // Name, kills, deaths and xp; the 200 xp must match the gain checked after the exit.
            Assert.Equal(new[] { m_account.Name, "1", "0", "200" }, new[] { mine.m_name.text, mine.m_kills.text, mine.m_death.text, mine.m_xp.text });
            Assert.True(int.Parse(mine.m_golds.text) > 0);

            dialog.m_exit.onClick.Invoke();
            Pump(() => SceneManager.GetActiveScene().name == "MainHangar");
            // Each balance grows by what the dialog showed: for example 100 golds before and 15
            // shown give 115 expected.
            Assert.Equal(new[] { golds + int.Parse(mine.m_golds.text), money + int.Parse(mine.m_money.text), xp + 200 }, new[] { rc.Golds, rc.Money, rc.Xp });
            Assert.Null(Core.Game.Instance.NetGame);
        }

        [Fact]
        public void ABotWithThePlayerAndItsBaseInViewFiresAtThePlayer()
        {
            // The bot, stopped, sees both; its sight ray from its own centre finds the player.
            var player = EnterBattle();
            // The bot is the only one firing here, so the player's hp dropping below its maximum
            // shows that its shot got through.
            Pump(() => Hp(player) < (int)player.Property[(byte)ItemFields.HpMax]);
        }

        [Fact]
        public void AFingerOnTheMoveStickDrivesTheTankUntilItIsLiftedWhereTheServerHoldsIt()
        {
            var player = EnterBattle();
            var tank = UnityEngine.Object.FindObjectOfType<LevelObjects.Player>().transform;
            var start = tank.position;
            // The move stick is found by its m_name; Single fails if the level has none or
            // several.
            var stick = UnityEngine.Object.FindObjectsOfType<Utils.Joystick.Joystick>().Single(j => j.m_name == "move");

            // A touch 80 above the stick's centre in screen y, so the stick is pushed off its
            // centre.
            EngineLoop.Touch(stick.transform.position.x, stick.transform.position.y + 80);
            Pump(() => Vector3.Distance(start, tank.position) > 1);
            EngineLoop.Lift();
            // One 0.02 frame after the lift lets the stop take effect; the second frame must then
            // leave the tank where it was.
            EngineLoop.Run(1, 0.02f);
            var stopped = tank.position;
            EngineLoop.Run(1, 0.02f);
            Assert.Equal(stopped, tank.position);
            var avatar = m_server.World.Find(player.Id);
            // The server's copy must also stop, within 0.01 of where the client stopped, on x and
            // z only.
            Pump(() => !avatar.Moving && Math.Abs(avatar.X - stopped.x) < 0.01f && Math.Abs(avatar.Z - stopped.z) < 0.01f);
        }

        [Fact]
        public void AStoppedTankAwayFromItsPlaceDrivesBackToIt()
        {
            EnterBattle();
            var bot = UnityEngine.Object.FindObjectOfType<LevelObjects.ForeignPlayer>();
            Pump(() => bot.TankView != null);
            // Its machine held, the bot stays stopped where the server has it.
            bot.CancelInvoke("OnLateUpdate");
            bool bStopped = false;
            // The reply callback is waited on before the bot is moved, so the server has the bot
            // stopped first.
            MMO.Client.Unity.Operations.Cl2Sv_ChangeAiState.SendRequest(Core.Game.Instance.NetGame, Bot().Id, MMO.Common.Operations.EChangeAiStateType.Run, 0, "", (handler, ret) => bStopped = true);
            Pump(() => bStopped);

            // Six units along x from where the server holds it; the wait passes once it is back
            // within 3, so it has driven at least half the way.
            bot.transform.position = Bot().Position + new Vector3(6, 0, 0);
            Pump(() => Vector3.Distance(bot.transform.position, Bot().Position) < 3);
        }

        [Fact]
        public void ATankBackInAnotherVehicleHasOneBody()
        {
            var player = EnterBattle();
            var tank = UnityEngine.Object.FindObjectOfType<LevelObjects.Player>();
            // No respawn wait, so the player comes back as soon as it dies.
            m_server.World.RespawnPlayerMs = 0;
            // As RespTimeDlg's choice of the vehicle to come back in.
            MMO.Client.Unity.Operations.Cl2Sv_TryToChangeVehicle.SendRequest(Core.Game.Instance.NetGame, 1, null);
            // A low hp on the server, so the bot's shots kill the player soon.
            m_server.World.Find(player.Id).Properties[(byte)ItemFields.Hp] = 5;
            var bot = (ForeignItem)Bot();
            // Fired again until the server's cooldown lets a shot through.
            Pump(() => { bot.TryAttack(bot.Position, player.Position - bot.Position); return (int)player.Property[(byte)ItemFields.VehicleId] == 1; });
            // The Player object found before the death is checked: back in vehicle 1 it must carry
            // exactly one BoxCollider.
            Assert.Single(tank.GetComponents<BoxCollider>());
        }

        [Fact]
        public void TheSavedControlModesPanelIsTheOneShownAndFollowsAChange()
        {
            // Saved before EnterBattle so the battle's UI is made with this mode; the finally
            // writes 0 back for the later tests.
            GameSettings.SaveSetting(data => { data.m_controlId = (byte)GameSettings.PlayerControlMode.RIGHT_CONTROLS_GAMEPAD; return data; });
            try
            {
                EnterBattle();
                var panel = UnityEngine.Object.FindObjectsOfType<ControlsPanel>().Single();
                Assert.Equal((int)GameSettings.PlayerControlMode.RIGHT_CONTROLS_GAMEPAD, panel.m_iId);

                // As the options' ControlSelector tells of a change.
                Core.Game.Instance.OnChangeControlsMode((int)GameSettings.PlayerControlMode.RIGHT_CONTROLS_JOYSTICK);
                // After the change the first panel is hidden and exactly one panel is found,
                // carrying the new mode's id.
                Assert.False(panel.gameObject.activeSelf);
                Assert.Equal((int)GameSettings.PlayerControlMode.RIGHT_CONTROLS_JOYSTICK, UnityEngine.Object.FindObjectsOfType<ControlsPanel>().Single().m_iId);
            }
            finally
            {
                GameSettings.SaveSetting(data => { data.m_controlId = 0; return data; });
            }
        }

        [Fact]
        public void TheTeamListHiddenAgainWhileItFadesInEndsHidden()
        {
            EnterBattle();
            var ui = UnityEngine.Object.FindObjectOfType<BattleUi>();
            var list = ui.m_teamListDlg;
            // Two calls show and then hide the list; the wait lets the hide finish so the next
            // show starts from the faded state.
            ui.OnShowCommandsInfoDlg();
            ui.OnShowCommandsInfoDlg();
            Pump(() => !list.gameObject.activeSelf);

            // Shown from its faded state, then hidden before it is whole.
            ui.OnShowCommandsInfoDlg();
            // Past 0.25 the fade-in is under way but not finished when the second call hides it.
            Pump(() => list.m_group.alpha > 0.25f);
            ui.OnShowCommandsInfoDlg();
            Pump(() => !list.gameObject.activeSelf);
        }

        [Fact]
        public void WithThePlayersTankGoneTheBotsHpStillReachesItsLabel()
        {
            var player = EnterBattle();
            var bot = Bot();
            // As the server's removal of the player's item takes its tank from the level.
            Core.Game.Instance.NetGame.RemoveItem(player);
            // With the player's tank gone, only the bot's label is left.
            Pump(() => UnityEngine.Object.FindObjectsOfType<ObjectLable>().Length == 1);
            var label = UnityEngine.Object.FindObjectOfType<ObjectLable>();

            int hpMax = (int)bot.Property[(byte)ItemFields.HpMax];
            // Fired again every frame until a shot gets through and the bot's hp falls below its
            // maximum.
            Pump(() => { player.TryAttack(player.Position, bot.Position - player.Position); return Hp(bot) < hpMax; });
            // The fill is hp over its maximum: for example 80 of 100 gives 0.8.
            Assert.Equal((float)Hp(bot) / hpMax, label.m_hpProgress.fillAmount);
        }

        [Fact]
        public void RespTimeDlgKeepsTheChosenVehicleOfASlotBehindAnEmptyOne()
        {
            // Vehicle 1, an empty slot, then vehicle 2, the battle's, which is the chosen one.
            m_account.VehicleSlots.AddRange(new[] { -1, 2 });
            m_account.AddVehicle(2, false);
            // Index 2 is the third slot, vehicle 2, after the empty -1 one.
            HangarController.SelectedSlot = 2;
            try
            {
                var player = EnterBattle();
                // A low hp on the server, so the bot's shots kill the player and bring up
                // RespTimeDlg.
                m_server.World.Find(player.Id).Properties[(byte)ItemFields.Hp] = 5;
                Pump(() => UnityEngine.Object.FindObjectOfType<RespTimeDlg>() != null);
                // The dialog must leave slot 2, past the empty slot, as the chosen one.
                Assert.Equal(2, HangarController.SelectedSlot);
            }
            finally
            {
                // Back to the first slot for the later tests.
                HangarController.SelectedSlot = 0;
            }
        }

        [Fact]
        public void AKillShowsInTheKillList()
        {
            var player = EnterBattle();
            KillBot(player, Bot());

            // Waits both for the kill counted on the player's item and for a row in the kill list.
            Pump(() => (int)player.Property[(byte)ItemFields.Kills] == 1 && UnityEngine.Object.FindObjectOfType<KillListElement>() != null);
            var cell = UnityEngine.Object.FindObjectOfType<KillListElement>();
            Assert.Equal(m_account.Name, cell.m_killer.text);
            // The bot's name appears as the text key NPC.NAME as it stands.
            Assert.Equal("NPC.NAME", cell.m_target.text);
        }

        [Fact]
        public void TheEnemysRadarMarkBlinksAndHidesWhileItIsInTheLevelsHideZone()
        {
            EnterBattle();
            var bot = UnityEngine.Object.FindObjectOfType<LevelObjects.ForeignPlayer>();
            // The bot is in team 1's radar mark only.
            Pump(() => bot.m_radarTeam1.gameObject.activeSelf && !bot.m_radarTeam2.gameObject.activeSelf);
            var mark = bot.m_radarTeam1.GetComponent<MeshRenderer>();
            // Blinking: the mark's renderer must go off at some frame while its object stays
            // active.
            Pump(() => !mark.enabled);

            // Driving again, the bot reaches the zone at the far end of its run, then leaves it.
            m_server.World.Find(Bot().Id).Running = true;
            // Hidden while in the zone, team 2's mark staying hidden too, then shown again once
            // the bot leaves.
            Pump(() => !bot.m_radarTeam1.gameObject.activeSelf);
            Assert.False(bot.m_radarTeam2.gameObject.activeSelf);
            Pump(() => bot.m_radarTeam1.gameObject.activeSelf);
        }

        [Fact]
        public void OutOfAmmoAtADeathOpensEmptyAmmoFinalDlgWhoseExitGoesToTheHangarWithItsReward()
        {
            // The battle vehicle, the only one in the slots, carries one rocket.
            m_account.VehicleSlots[0] = 2;
            // SlotCounts[0] = 1 is the one rocket; a 60000 respawn wait below keeps the player out
            // while the dialogs open.
            m_account.AddVehicle(2, false).SlotCounts[0] = 1;
            HangarController.SelectedSlot = 0;
            m_server.World.RespawnPlayerMs = 60000;
            var player = EnterBattle();
            // The weapon list fills in only after the join, so it is waited on before the single
            // weapon is taken.
            Pump(() => player.EquipmentWeapons.Count > 0);

            // As the rockets' button selects them, and the shot.
            player.EquipmentWeapon = player.EquipmentWeapons.Values.Single();
            // The only rocket is spent on this shot, leaving no ammo for the death that follows.
            Assert.True(player.TryAttack(player.Position, Bot().Position - player.Position));
            Pump(() => m_server.World.Find(player.Id).State == EItemStates.VehicleKick);
            Pump(() => UnityEngine.Object.FindObjectOfType<EmptyAmmoDlg>() != null);
            Pump(() => UnityEngine.Object.FindObjectOfType<EmptyAmmoFinalDlg>() != null);
            // With no ammo left, EmptyAmmoFinalDlg opens and RespTimeDlg never does.
            Assert.Null(UnityEngine.Object.FindObjectOfType<RespTimeDlg>());

            var dialog = UnityEngine.Object.FindObjectOfType<EmptyAmmoFinalDlg>();
            // The balance the next login must bring: the golds now plus the reward the dialog
            // shows.
            int golds = RcClient.Instance.Rc.Golds + int.Parse(dialog.softReward.text);
            dialog.OnExit();
            Pump(() => SceneManager.GetActiveScene().name == "MainHangar");
            Assert.Null(Core.Game.Instance.NetGame);
            // The level's end reward that the dialog shows is paid as the player leaves, and the
            // next login brings it.
            Pump(() => { LogIn(); return RcClient.Instance.Rc.Golds == golds; });
        }
    }
}
