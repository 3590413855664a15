using System;
using System.Linq;
using Allevik;
using LevelObjects;
using MMO.Client.Unity;
using MMO.Client.Unity.Allevik;
using MMO.Client.Unity.Items;
using MMO.Client.Unity.World.Objects;
using MMO.Common;
using UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using TryPickUp = MMO.Client.Unity.Operations.TryPickUp;

namespace Game.Tests
{
    /// <summary>
    /// The level's objects in a battle against the server stand-in: the lobby's hint and the
    /// briefing, drops and the bonus generator, the bases, the interactors.
    /// </summary>
    [Collection("Rc")]
    public class BattleSceneTests : BattleHarness
    {
        public BattleSceneTests() : base("scout")
        {
        }

        private static bool Success(IOperationHandler handler)
        {
            return ((TryPickUp.Handler)handler).Response.m_bSuccess;
        }

        /// <summary>
        /// Logs in and loads the Lobby as the hangar's fight press does, each scene placed as
        /// examples/Start places it; the level loads when the lobby is connected.
        /// </summary>
        private void FromTheLobby(Action test)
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
                test();
            }
            finally
            {
                SceneManager.sceneLoaded -= place;
                Core.Game.Instance.EndGame();
                EngineLoop.Reset();
            }
        }

        [Fact]
        public void TheLobbyShowsAHintAndTheBriefingTurnsItsSlides()
        {
            FromTheLobby(() =>
            {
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
            });
        }

        [Fact]
        public void TheBotsShotsBringTheWarningUpWhenOurBaseFallsToHalfHp()
        {
            FromTheLobby(() =>
            {
                Func<Player> local = () => Core.Game.Instance.Rules == null ? null : Core.Game.Instance.Rules.LocalPlayer;
                Pump(() => local() != null && local().Item.Team != 0 && UnityEngine.Object.FindObjectsOfType<ForeignPlayer>().Any(p => p.Item != null));
                var bot = (ForeignItem)UnityEngine.Object.FindObjectsOfType<ForeignPlayer>().First(p => p.Item != null).Item;
                var bases = UnityEngine.Object.FindObjectsOfType<Destroyable>();
                Pump(() => bases.All(b => b.hpMax == Server.World.BaseHp));
                var own = bases.Single(b => b.teamId == local().Item.Team);
                var warning = UnityEngine.Object.FindObjectOfType<BaseNotify>().GetComponent<UnityEngine.UI.Text>();
                Assert.Equal(LocalizedText.GetText("LEVEL.BASE_WARNING"), warning.text);
                Assert.DoesNotContain(warning.text, EngineLoop.ActiveTexts());

                // As the bot's NpcAttack fires at the base from its run, until the shot that takes the
                // base to half hp goes through the server's cooldown.
                m_server.World.FindObject(own.Id).Properties[(byte)ItemFields.Hp] = Server.World.BaseHp / 2 + 10;
                Pump(() => { bot.TryAttack(bot.Position, own.transform.position - bot.Position); return own.hp <= Server.World.BaseHp / 2; });
                Pump(() => warning.color.a > 0);
                Assert.Contains(warning.text, EngineLoop.ActiveTexts());
            });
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
            // The level's interactor views, in the factory that the views use.
            Battle.PlaceFactory();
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
