using System;
using System.Collections.Generic;
using System.Linq;
using Allevik;
using MMO.Common;
using MMO.Common.NetData;
using MMO.Common.Operations;
using UI;
using UI.DailyRewards;
using UI.Hangar;
using UI.Rating;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;
using Cl2Rc_GetDailyBonus = MMO.Client.Unity.Operations.Cl2Rc_GetDailyBonus;
using Cl2Rc_GetWeekEventData = MMO.Client.Unity.Operations.Cl2Rc_GetWeekEventData;
using Cl2Rc_StartRevardedAds = MMO.Client.Unity.Operations.Cl2Rc_StartRevardedAds;
using Cl2Rc_TryToPickupDailyBonus = MMO.Client.Unity.Operations.Cl2Rc_TryToPickupDailyBonus;
using Cl2Rc_TryToRefreshTasks = MMO.Client.Unity.Operations.Cl2Rc_TryToRefreshTasks;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>
    /// Daily gifts, tasks, the week event, level-up, the tutorial and rewarded ads as their screens
    /// run them against the server stand-in; a battle's end is the server's accounting of it
    /// followed by the client's OnGameEnd.
    /// </summary>
    [Collection("Rc")]
    public class DailyTests
    {
        private static Server.Account LogInNew()
        {
            var account = RcServer.Connect().Lobby.AddAccount(Guid.NewGuid().ToString("N"), "pw");
            Assert.Equal(ELoginType.eNORMAL, RcServer.LogIn(account.Login, "pw").Response.m_eLoginType);
            return account;
        }

        /// <summary>
        /// A battle's end that brings the account xp, as the server accounts it and the client
        /// takes its share.
        /// </summary>
        private static void EndBattle(Server.Account account, int xp)
        {
            int golds = 0, money = 0;
            account.Xp += xp;
            account.EndBattle(xp, ref golds, ref money);
            var end = new GameEnd
            {
                m_arAddGolds = new Dictionary<string, int> { { "me", golds } },
                m_arAddMoney = new Dictionary<string, int> { { "me", money } },
                m_arXp = new Dictionary<string, int> { { "me", xp } }
            };
            RcClient.Instance.Rc.OnGameEnd(end, "me");
        }

        /// <summary>
        /// The Start scene's UIManager with its modal window and wait indicator, as the program
        /// places them.
        /// </summary>
        internal static void PlaceUi()
        {
            EngineLoop.Place<Canvas>();
            var ui = EngineLoop.Prefab<UIManager>();
            ui.m_modalWindowPrefab = Program.ModalWindowPrefab();
            ui.m_proccessPrefab = EngineLoop.Prefab<ProcessView>().gameObject;
            EngineLoop.Activate(ui);
        }

        [Fact]
        public void TheDailyGiftIsTakenOnceADay()
        {
            LogInNew();
            var rc = RcClient.Instance.Rc;
            RcServer.Await(done => Cl2Rc_GetDailyBonus.SendRequest(rc, done));
            int golds = rc.Golds;
            try
            {
                PlaceUi();
                var hangar = EngineLoop.Prefab<HangarController>();
                hangar.m_dailyRewardsPrefab = EngineLoop.Prefab<DailyRewardsDlg>();
                hangar.m_dailyRewardsPrefab.m_dailyGiftViewPrefab = EngineLoop.Prefab<DailyGiftView>().gameObject;
                hangar.m_dailyRewardsPrefab.m_giftRewardTooltipPrefab = EngineLoop.Prefab<DailyRewardTooltip>();
                EngineLoop.Activate(hangar).OnOpenDailyRewards();
                var dialog = Object.FindObjectOfType<DailyRewardsDlg>();
                dialog.OnTryPickupGift();
                RcServer.Pump(() => { EngineLoop.Tick(0.05f); return !dialog.ModalWindow.gameObject.activeSelf; });
            }
            finally
            {
                EngineLoop.Reset();
            }
            Assert.Equal(1, rc.LastPickedGift);
            Assert.Equal(golds + Server.Shop.DailyCounts[0], rc.Golds);

            var again = RcServer.Await(done => Cl2Rc_TryToPickupDailyBonus.SendRequest(rc, done));
            Assert.Equal(EPickupDailyResult.OLD_GIFT_TABLE, again.Response.m_result);
            Assert.Equal(1, rc.LastPickedGift);
            Assert.True(rc.AvaliablePickupGiftTime > DateTime.UtcNow);
        }

        [Fact]
        public void ABattlesEndAdvancesTheTasksAndADoneTaskPaysWhatItsRowShows()
        {
            var account = LogInNew();
            var rc = RcClient.Instance.Rc;
            RcServer.Await(done => Cl2Rc_TryToRefreshTasks.SendRequest(rc, done));
            EndBattle(account, 0);
            RcServer.Pump(() => rc.Tasks[2] == 1);

            var task = StaticDb.Instance.tasks[2];
            account.Tasks[2] = task.step_count.Value;
            int golds = rc.Golds, money = rc.Money;
            try
            {
                PlaceUi();
                var entry = EngineLoop.Place<TaskEntryView>();
                entry.SetView(2, task.step_count.Value, false);
                Assert.False(entry.m_coinsRewardContent.gameObject.activeSelf);
                entry.OnPushDone();
                RcServer.Pump(() => rc.DoneTasks.Contains(2));
                Assert.Equal(money + int.Parse(entry.m_moneyRewardValue.text), rc.Money);
                Assert.Equal(golds, rc.Golds);

                // A refused finish (task 1 is not done) ends the wait too.
                entry.SetView(1, rc.Tasks[1], false);
                entry.OnPushDone();
                Assert.NotNull(Object.FindObjectOfType<ProcessView>());
                RcServer.Pump(() => Object.FindObjectOfType<ProcessView>() == null);
                Assert.DoesNotContain(1, rc.DoneTasks);
            }
            finally
            {
                EngineLoop.Reset();
            }
        }

        [Fact]
        public void TheWeeksEndPaysThePlaceAndTheRewardDialogCreditsItOnClose()
        {
            var account = LogInNew();
            var rc = RcClient.Instance.Rc;
            var lobby = RcServer.Connect().Lobby;
            var tied = new[] { lobby.NewAccount("a"), lobby.NewAccount("b") };
            foreach (var other in tied)
                other.WeekXp = 1000000;
            account.WeekXp = 1000001;

            RcServer.Await(done => Cl2Rc_GetWeekEventData.SendRequest(rc, done));
            Assert.Equal(1, rc.WeekXpEvent.SelfPosition);
            Assert.Equal(new[] { account.Name, tied[0].Name, tied[1].Name }, rc.WeekXpEvent.TopPlayers.Reverse().Take(3).Select(p => p.Value));

            int money = rc.Money;
            var week = Server.Shop.WeekLength;
            try
            {
                PlaceUi();
                var controller = EngineLoop.Prefab<WeekEventRewardDialogController>();
                controller.m_rewardDlgPrefab = EngineLoop.Prefab<WeekEventRewardDialog>();
                controller.m_rewardDlgPrefab.m_playerInfoPrefab = EngineLoop.Prefab<PlayerWeekEventInfo>();
                Server.Shop.WeekLength = TimeSpan.Zero;
                EngineLoop.Activate(controller);
                RcServer.Pump(() => Object.FindObjectOfType<WeekEventRewardDialog>() != null);
                Server.Shop.WeekLength = week;

                Object.FindObjectOfType<WeekEventRewardDialog>().OnPressCloseRewardDlg();
                Assert.Equal(money - Server.Shop.WeekRewards[0], rc.Money);
            }
            finally
            {
                Server.Shop.WeekLength = week;
                EngineLoop.Reset();
            }
        }

        [Fact]
        public void ABattlesEndThatRaisesTheLevelPaysTheRewardThatLevelUpViewShowsOnTheReturn()
        {
            var account = LogInNew();
            var rc = RcClient.Instance.Rc;
            var level = StaticDb.Instance.levelup[2];
            int golds = rc.Golds, money = rc.Money;
            try
            {
                PlaceUi();
                var view = EngineLoop.Prefab<LevelUpView>();
                EngineLoop.Place<LevelUpViewController>().m_viewPrefab = view;
                EngineLoop.Tick(0.02f);
                EndBattle(account, level.xp.Value);
                Assert.Equal(golds + level.coins_reward.Value, rc.Golds);
                Assert.Equal(money + level.money_reward.Value, rc.Money);
                Assert.Equal(account.Golds, rc.Golds);

                EngineLoop.Place<LevelUpViewController>().m_viewPrefab = view;
                EngineLoop.Tick(0.02f);
                Assert.Equal(level.coins_reward.Value.ToString(), Object.FindObjectOfType<LevelUpView>().m_coinsCount.text);
            }
            finally
            {
                EngineLoop.Reset();
            }
        }

        [Fact]
        public void TheNextLessonShowsAfterABattleAndIsSavedAsLearned()
        {
            var account = LogInNew();
            PlayerPrefs.DeleteKey("BattleEnded");
            PlayerPrefs.DeleteKey("LearnedTutorials");
            EndBattle(account, 0);
            try
            {
                Assert.True(ShowTutorial().gameObject.activeInHierarchy);
                Assert.Equal("1", PlayerPrefs.GetString("LearnedTutorials"));
                Assert.False(ShowTutorial().gameObject.activeInHierarchy);
            }
            finally
            {
                EngineLoop.Reset();
            }
        }

        private static TutorialLesson ShowTutorial()
        {
            var panel = EngineLoop.Prefab<TutorialPanel>();
            var lesson = EngineLoop.Prefab<TutorialLesson>();
            lesson.id = StaticDb.Instance.tutorials[1].prefabid.Value;
            lesson.transform.SetParent(panel.content, false);
            EngineLoop.Activate(panel);
            EngineLoop.Tick(0.02f);
            return lesson;
        }

        [Fact]
        public void AFinishedAdvertPaysItsGiftAndAFinishedChainAdvertPaysItsStep()
        {
            LogInNew();
            var rc = RcClient.Instance.Rc;
            Advertisement.Initialize("test");
            string token = RcServer.Await(done => Cl2Rc_StartRevardedAds.SendRequest(rc, "u", done)).Response.m_token;
            try
            {
                PlaceUi();
                var button = EngineLoop.Place<ShowAdsBtn>();
                button.Token = token;
                Core.Game.Instance.Gift = 0;
                button.OnPressShow();
                RcServer.Pump(() => Core.Game.Instance.Gift != 0);
                Assert.Equal(rc.Golds + Server.Shop.AdsGiftGolds, Core.Game.Instance.Gift);

                var step = StaticDb.Instance.ads_chain[2];
                var chain = EngineLoop.Place<AdsViewButton>();
                chain.SetView(step);
                chain.Enable();
                RcServer.Pump(() => { EngineLoop.Tick(0.05f); return !chain.m_loadingContainer.gameObject.activeSelf; });
                // The balance after the gift, which the reward dialog has not yet shown.
                int golds = Core.Game.Instance.Gift;
                chain.ShowAds();
                RcServer.Pump(() => { EngineLoop.Tick(0.05f); return rc.Golds > golds; });
                Assert.Equal(golds + step.coins_reward.Value, rc.Golds);
            }
            finally
            {
                EngineLoop.Reset();
            }
        }
    }
}
