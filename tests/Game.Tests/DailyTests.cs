/*
 * Runs the daily gift, daily tasks, week event, level-up, tutorial and rewarded-ad flows through
 * their UI components, with RcServer answering the client's requests in the same process. Each
 * test logs in through the BattleHarness base, sets up server-side state on m_account or
 * Server.Shop, and then sends a request or presses a screen's handler. RcServer.Await and
 * RcServer.Pump wait for answers, often ticking EngineLoop inside the wait condition so screens
 * can react frame by frame. Asserts read the client's Rc copy, and UI objects are always torn down
 * by EngineLoop.Reset in a finally. Shared settings a test changes, such as Server.Shop.WeekLength
 * and PlayerPrefs keys, are restored or cleared so later tests in the "Rc" collection start clean.
 */
using System;
using System.Linq;
using System.Threading;
using Allevik;
using MMO.Common;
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
    /// run them against a server stand-in of their own; a battle's end comes from a match that
    /// the server ends.
    /// </summary>
    [Collection("Rc")]
    public class DailyTests : BattleHarness
    {
        public DailyTests() : base("daily")
        {
        }

        /// <summary>
        /// The Start scene's UIManager with its modal window and wait indicator, as the program
        /// places them.
        /// </summary>
        internal static void PlaceUi()
        {
            // The Canvas is placed before the UIManager, so windows the manager builds have a
            // canvas already in the scene.
            EngineLoop.Place<Canvas>();
            // Prefab gives an object whose fields can be filled before Activate, so the manager's
            // own setup reads these prefabs when it starts.
            var ui = EngineLoop.Prefab<UIManager>();
            ui.m_modalWindowPrefab = Program.ModalWindowPrefab();
            ui.m_proccessPrefab = EngineLoop.Prefab<ProcessView>().gameObject;
            EngineLoop.Activate(ui);
        }

        [Fact]
        public void TheDailyGiftIsTakenOnceADay()
        {
            LogIn();
            var rc = RcClient.Instance.Rc;
            // The gift state is fetched before the golds baseline is read, so the baseline
            // reflects the server's current balance before the pickup.
            RcServer.Await(done => Cl2Rc_GetDailyBonus.SendRequest(rc, done));
            int golds = rc.Golds;
            try
            {
                PlaceUi();
                var hangar = EngineLoop.Prefab<HangarController>();
                hangar.m_dailyRewardsPrefab = EngineLoop.Prefab<DailyRewardsDlg>();
                hangar.m_dailyRewardsPrefab.m_dailyGiftViewPrefab = EngineLoop.Prefab<DailyGiftView>().gameObject;
                hangar.m_dailyRewardsPrefab.m_giftRewardTooltipPrefab = EngineLoop.Prefab<DailyRewardTooltip>();
                // The dialog prefab is wired with its gift view and tooltip before the hangar is
                // activated, because OnOpenDailyRewards builds the dialog from these fields.
                EngineLoop.Activate(hangar).OnOpenDailyRewards();
                var dialog = Object.FindObjectOfType<DailyRewardsDlg>();
                dialog.OnTryPickupGift();
                // Each pump step advances the engine by 0.05 s, and the wait ends once the
                // dialog's modal window has gone inactive after the pickup's answer.
                RcServer.Pump(() => { EngineLoop.Tick(0.05f); return !dialog.ModalWindow.gameObject.activeSelf; });
            }
            finally
            {
                // Reset runs even when an assert fails, so the dialog and hangar objects never
                // leak into the next test.
                EngineLoop.Reset();
            }
            // The first pickup marks gift 1 as taken and pays the first entry of the shop's daily
            // counts.
            Assert.Equal(1, rc.LastPickedGift);
            Assert.Equal(golds + Server.Shop.DailyCounts[0], rc.Golds);

            // A second pickup on the same day is sent straight to the server. The server refuses
            // it as OLD_GIFT_TABLE, leaves the picked gift at 1, and keeps the next pickup time in
            // the future.
            var again = RcServer.Await(done => Cl2Rc_TryToPickupDailyBonus.SendRequest(rc, done));
            Assert.Equal(EPickupDailyResult.OLD_GIFT_TABLE, again.Response.m_result);
            Assert.Equal(1, rc.LastPickedGift);
            Assert.True(rc.AvaliablePickupGiftTime > DateTime.UtcNow);
        }

        /// <summary>
        /// A badge as the hangar places it: the informer with its text under it.
        /// </summary>
        private static void PlaceBadge<T>(string text) where T : Component
        {
            // The label is a child object carrying the given text, so EngineLoop.ActiveTexts lists
            // it only while the informer keeps its children visible.
            var badge = EngineLoop.Prefab<T>();
            var label = new GameObject(text);
            label.transform.SetParent(badge.transform, false);
            label.AddComponent<Text>().text = text;
            EngineLoop.Activate(badge);
        }

        [Fact]
        public void TheGiftAndTaskBadgesShowAgainWhenANewDayMakesThemPending()
        {
            // The next gift and the tasks' expiry are both an hour away, and every task is
            // complete and done, so nothing is pending at login and both badges start hidden.
            m_account.NextGiftPickup = DateTime.UtcNow.AddHours(1);
            m_account.TasksExpire = DateTime.UtcNow.AddHours(1);
            foreach (var task in StaticDb.Instance.tasks.Values)
            {
                m_account.Tasks[task.id.Value] = task.step_count.Value;
                m_account.DoneTasks.Add(task.id.Value);
            }
            LogIn();
            var rc = RcClient.Instance.Rc;
            RcServer.Await(done => Cl2Rc_GetDailyBonus.SendRequest(rc, done));
            RcServer.Await(done => Cl2Rc_TryToRefreshTasks.SendRequest(rc, done));
            try
            {
                PlaceBadge<EverydayBonusInformer>("gift");
                PlaceBadge<EverydayTasksInformer>("tasks");
                // One short tick lets both informers apply the fetched state before the texts are
                // checked.
                EngineLoop.Tick(0.02f);
                Assert.DoesNotContain("gift", EngineLoop.ActiveTexts());
                Assert.DoesNotContain("tasks", EngineLoop.ActiveTexts());

                // The next day: its gift is due and its tasks start again.
                m_account.NextGiftPickup = DateTime.MinValue;
                // MinValue makes both times already due. The two requests then bring the client a
                // fresh gift and a new task day.
                m_account.TasksExpire = DateTime.MinValue;
                RcServer.Await(done => Cl2Rc_GetDailyBonus.SendRequest(rc, done));
                RcServer.Await(done => Cl2Rc_TryToRefreshTasks.SendRequest(rc, done));
                // Twelve steps of 0.1 s give the informers time to notice the new pending state.
                EngineLoop.Run(1.2f, 0.1f);
                Assert.Contains("gift", EngineLoop.ActiveTexts());
                Assert.Contains("tasks", EngineLoop.ActiveTexts());
            }
            finally
            {
                EngineLoop.Reset();
            }
        }

        [Fact]
        public void ATaskRefreshWhoseExpiryIsAlreadyDueIsNotAskedAgainAtOnce()
        {
            LogIn();
            int asked = 0;
            // The server's answer at the day's last moment: no time left to the expiry.
            m_server.Handle<Cl2Rc_TryToRefreshTasks.Request, Cl2Rc_TryToRefreshTasks.Response>(EType.Cl2Rc_TryToRefreshTasks, (client, request, response) =>
            {
                // The handler may run on a thread other than the test's, so the count is changed
                // with Interlocked and read with Volatile.Read.
                Interlocked.Increment(ref asked);
                // One empty array is shared by all three fields, so the answer carries no tasks,
                // progress or done tasks.
                response.m_taskIds = response.m_progress = response.m_doneTaskIds = new int[0];
            });
            try
            {
                EngineLoop.Place<TasksController>();
                // The first answer has arrived once the client's expiry is set past MinValue.
                Pump(() => RcClient.Instance.Rc.TasksExpires > DateTime.MinValue);
                int frames = 0;
                // The condition first holds on its 21st call, which leaves about twenty more
                // frames in which a repeated request would show up in the count.
                Pump(() => ++frames > 20);
                Assert.Equal(1, Volatile.Read(ref asked));
            }
            finally
            {
                EngineLoop.Reset();
            }
        }

        [Fact]
        public void ABattlesEndAdvancesTheTasksAndADoneTaskPaysWhatItsRowShows()
        {
            LogIn();
            var rc = RcClient.Instance.Rc;
            RcServer.Await(done => Cl2Rc_TryToRefreshTasks.SendRequest(rc, done));
            // A lost battle still advances task 2 by one step, which the client's copy shows once
            // the server's update arrives.
            EndBattle(false);
            RcServer.Pump(() => rc.Tasks[2] == 1);

            var task = StaticDb.Instance.tasks[2];
            // Only the server's account is set to the full step count, so the finish below is
            // accepted by the server even though the client still shows one step.
            m_account.Tasks[2] = task.step_count.Value;
            int golds = rc.Golds, money = rc.Money;
            try
            {
                PlaceUi();
                var entry = EngineLoop.Place<TaskEntryView>();
                entry.SetView(2, task.step_count.Value, false);
                // With the last argument false, the row hides its coin reward, so this task pays
                // money alone.
                Assert.False(entry.m_coinsRewardContent.gameObject.activeSelf);
                entry.OnPushDone();
                RcServer.Pump(() => rc.DoneTasks.Contains(2));
                // The expected money is read from the row's own label, so the assert checks that
                // the amount shown is the amount paid.
                Assert.Equal(money + int.Parse(entry.m_moneyRewardValue.text), rc.Money);
                Assert.Equal(golds, rc.Golds);

                // A refused finish (task 1 is not done) ends the wait too.
                entry.SetView(1, rc.Tasks[1], false);
                // Task 1 is still short of its step count on the server, so the finish is refused.
                // The ProcessView shown by the press must still be hidden by the refusal's answer.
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
            LogIn();
            var rc = RcClient.Instance.Rc;
            // Two other accounts sit one xp below this one, so this account ranks first while the
            // other two tie.
            var tied = new[] { m_server.Lobby.NewAccount("a"), m_server.Lobby.NewAccount("b") };
            foreach (var other in tied)
                other.WeekXp = 1000000;
            m_account.WeekXp = 1000001;

            RcServer.Await(done => Cl2Rc_GetWeekEventData.SendRequest(rc, done));
            Assert.Equal(1, rc.WeekXpEvent.SelfPosition);
            // TopPlayers is read back to front, so its last entry is the leader. The test expects
            // the two tied accounts to follow in the order they were created.
            Assert.Equal(new[] { m_account.Name, tied[0].Name, tied[1].Name }, rc.WeekXpEvent.TopPlayers.Reverse().Take(3).Select(p => p.Value));

            int money = rc.Money;
            var week = Server.Shop.WeekLength;
            try
            {
                PlaceUi();
                var controller = EngineLoop.Prefab<WeekEventRewardDialogController>();
                controller.m_rewardDlgPrefab = EngineLoop.Prefab<WeekEventRewardDialog>();
                controller.m_rewardDlgPrefab.m_playerInfoPrefab = EngineLoop.Prefab<PlayerWeekEventInfo>();
                // A zero week length makes the week end as soon as the controller activates. It is
                // set back at once after the dialog appears, and again in the finally in case the
                // wait throws.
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
            // A win brings 200 xp, and the level's end reward twice.
            var level = StaticDb.Instance.levelup[2];
            m_account.Xp = level.xp.Value - 200;
            LogIn();
            var rc = RcClient.Instance.Rc;
            var reward = StaticDb.Instance.levelup[1];
            // Example: with an end-game reward of 10 golds at level 1 and a level 2 reward of 50
            // golds, a win is expected to raise the golds by 2 × 10 + 50 = 70.
            int golds = rc.Golds + 2 * reward.coins_endgame_reward.Value, money = rc.Money + 2 * reward.money_endgame_reward.Value;
            try
            {
                PlaceUi();
                var view = EngineLoop.Prefab<LevelUpView>();
                // The controller is placed and ticked before the battle ends, so it is already
                // running when the level changes.
                EngineLoop.Place<LevelUpViewController>().m_viewPrefab = view;
                EngineLoop.Tick(0.02f);
                EndBattle(true);
                Assert.Equal(golds + level.coins_reward.Value, rc.Golds);
                Assert.Equal(money + level.money_reward.Value, rc.Money);

                // A second controller placed after the battle, as the return to the hangar places
                // one, must show the level 2 reward in its view.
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
            LogIn();
            // Clearing both keys makes the battle count and the learned list start empty, so
            // lesson 1 is the next one due.
            PlayerPrefs.DeleteKey("BattleEnded");
            PlayerPrefs.DeleteKey("LearnedTutorials");
            EndBattle(false);
            try
            {
                Assert.True(ShowTutorial().gameObject.activeInHierarchy);
                // Showing the lesson saves its id in the learned list, so the second showing keeps
                // it inactive.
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
            // The lesson takes its id from the first tutorial row's prefab id, and it is parented
            // under the panel's content before the panel activates, so the panel finds it there.
            lesson.id = StaticDb.Instance.tutorials[1].prefabid.Value;
            lesson.transform.SetParent(panel.content, false);
            EngineLoop.Activate(panel);
            EngineLoop.Tick(0.02f);
            return lesson;
        }

        [Fact]
        public void AFinishedAdvertPaysItsGiftAndAFinishedChainAdvertPaysItsStep()
        {
            LogIn();
            var rc = RcClient.Instance.Rc;
            Advertisement.Initialize("test");
            // The server hands out a token for the rewarded ad, and the button carries it back
            // when the ad finishes.
            string token = RcServer.Await(done => Cl2Rc_StartRevardedAds.SendRequest(rc, "u", done)).Response.m_token;
            try
            {
                PlaceUi();
                var button = EngineLoop.Place<ShowAdsBtn>();
                button.Token = token;
                // Gift is reset to 0 so the wait below can tell when the ad's payment has been
                // recorded.
                Core.Game.Instance.Gift = 0;
                button.OnPressShow();
                RcServer.Pump(() => Core.Game.Instance.Gift != 0);
                // Gift holds the balance after the ad's gift, so it equals the current golds plus
                // the shop's ad gift.
                Assert.Equal(rc.Golds + Server.Shop.AdsGiftGolds, Core.Game.Instance.Gift);

                var step = StaticDb.Instance.ads_chain[2];
                var chain = EngineLoop.Place<AdsViewButton>();
                chain.SetView(step);
                chain.Enable();
                // The chain button shows a loading container until its ad is ready, and it can
                // only be shown once that container is hidden.
                RcServer.Pump(() => { EngineLoop.Tick(0.05f); return !chain.m_loadingContainer.gameObject.activeSelf; });
                // The balance after the gift, which the reward dialog has not yet shown.
                int golds = Core.Game.Instance.Gift;
                chain.ShowAds();
                // The wait ticks the engine until the chain step's coins have raised the client's
                // golds above the recorded balance.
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
