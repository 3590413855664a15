/*
 * Two logged-in clients on RcServer exercise friends, private chat, groups, name changes and the
 * hangar screens that depend on the group. The second RcClient is static and made once by the
 * first constructor, since xUnit builds a new instance for every test. Each constructor then makes
 * two new accounts and logs both clients in as them, so every test starts from strangers. The
 * local Pump wraps RcServer.Pump and also updates the second client, which otherwise hears
 * nothing. Tests that form a group leave it in finally, and those that build screens reset
 * EngineLoop.
 */
using System;
using System.Linq;
using Allevik;
using MMO.Client.Unity.Allevik;
using MMO.Common;
using MMO.Common.NetData;
using MMO.Common.Operations;
using UI;
using UI.Social.Chat;
using UI.Social.Friends;
using UnityEngine;
using Xunit;
using Cl2Rc_AddFriendSuccess = MMO.Client.Unity.Operations.Cl2Rc_AddFriendSuccess;
using Cl2Rc_AddToGroupSuccess = MMO.Client.Unity.Operations.Cl2Rc_AddToGroupSuccess;
using Cl2Rc_ChatMessage = MMO.Client.Unity.Operations.Cl2Rc_ChatMessage;
using Cl2Rc_GroupAction = MMO.Client.Unity.Operations.Cl2Rc_GroupAction;
using Cl2Rc_TryAddFriend = MMO.Client.Unity.Operations.Cl2Rc_TryAddFriend;
using Cl2Rc_TryAddToGroup = MMO.Client.Unity.Operations.Cl2Rc_TryAddToGroup;
using Cl2Rc_TryToRefreshItems = MMO.Client.Unity.Operations.Cl2Rc_TryToRefreshItems;
using Login = MMO.Client.Unity.Operations.Login;

namespace Game.Tests
{
    /// <summary>
    /// Two players on the server stand-in: the game's RcClient.Instance and a second RcClient,
    /// each logged in as a new account.
    /// </summary>
    [Collection("Rc")]
    public class SocialTests
    {
        /// <summary>
        /// Made and connected once, then kept for all tests of the class.
        /// </summary>
        private static RcClient s_other;

        private readonly Server.Account m_me;
        private readonly Server.Account m_friend;
        private readonly Rc m_rc;
        private readonly Rc m_otherRc;

        public SocialTests()
        {
            var server = RcServer.Connect();
            // Only the first test's constructor builds and connects it.
            if (s_other == null)
            {
                s_other = new RcClient();
                s_other.Init();
                // A new Rc makes itself Rc.Instance; the game's own stays the one the screens use.
                typeof(Rc).GetProperty("Instance").SetValue(null, RcClient.Instance.Rc);
                Assert.True(s_other.Connect());
                // Waits until the second client reports CONNECT before any login is sent.
                Pump(() => s_other.ConnectState == ERcConnectState.CONNECT);
            }
            m_me = server.Lobby.AddAccount(Guid.NewGuid().ToString("N"), "pw");
            m_friend = server.Lobby.AddAccount(Guid.NewGuid().ToString("N"), "pw");
            // Both clients log in again as new accounts each time, so nothing from the last test
            // carries over.
            m_rc = LogIn(RcClient.Instance.Rc, m_me);
            m_otherRc = LogIn(s_other.Rc, m_friend);
        }

        private static void Pump(Func<bool> done)
        {
            // Each round updates s_other before checking the condition, so its callbacks have run
            // when done is read.
            RcServer.Pump(() =>
            {
                s_other.OnUpdate();
                return done();
            });
        }

        /// <summary>
        /// Sends the password "pw" hashed, and waits for the callback; the account id must then
        /// match. One Rc can log in again as another account, as the online-friend test does.
        /// </summary>
        private static Rc LogIn(Rc rc, Server.Account account)
        {
            bool answered = false;
            Login.SendRequest(rc, rc.Guid, account.Login, MMO.Common.Utils.String.Hash("pw"), "device", "info",
                MMO.Common.Operations.Login.ELoginFrom.Android, (handler, ret) => answered = true);
            Pump(() => answered);
            Assert.Equal(account.Id, rc.AccountId);
            return rc;
        }

        private void MakeFriends()
        {
            Rc2Cl_AddFriendRequest request = null;
            Action<Rc2Cl_AddFriendRequest> onRequest = data => request = data;
            // Attached only for this wait and removed after it, so later requests do not write
            // into this variable.
            m_otherRc.OnAddFriendRequest += onRequest;
            Cl2Rc_TryAddFriend.SendRequest(m_rc, m_friend.Id, null);
            Pump(() => request != null);
            m_otherRc.OnAddFriendRequest -= onRequest;
            // The request names its sender.
            Assert.Equal(m_me.Id, request.m_senderAccId);

            Cl2Rc_AddFriendSuccess.SendRequest(m_otherRc, request.m_senderAccId);
            // Returns only once both sides list the other.
            Pump(() => m_rc.Friends.Exists(f => f.id == m_friend.Id) && m_otherRc.Friends.Exists(f => f.id == m_me.Id));
        }

        /// <summary>
        /// The inviter leads; the invited joins once it accepts.
        /// </summary>
        private void MakeGroup(Rc leader, Rc member)
        {
            Rc2Cl_GroupRequest request = null;
            Action<Rc2Cl_GroupRequest> onRequest = data => request = data;
            // Attached only for this wait, like the friend request handler.
            member.OnGroupRequest += onRequest;
            Cl2Rc_TryAddToGroup.SendRequest(leader, member.AccountId, null);
            Pump(() => request != null);
            member.OnGroupRequest -= onRequest;

            // Accepted with the id the request carries, the inviter's.
            Cl2Rc_AddToGroupSuccess.SendRequest(member, request.m_accId);
            // The wait reads both test clients, whichever leads.
            Pump(() => Members(m_rc).Length == 2 && Members(m_otherRc).Length == 2);
        }

        private static int[] Members(Rc rc)
        {
            // No group gives an empty array; null seats are skipped, so Length counts players, in
            // the group's member order.
            return rc.Group == null ? new int[0] : rc.Group.Members.Where(m => m != null).Select(m => m.accountId).ToArray();
        }

        /// <summary>
        /// The game's client leaves the group, as the other tests expect it in none.
        /// </summary>
        private void LeaveGroup()
        {
            // The wait covers both sides, so the next test starts with neither in a group.
            Cl2Rc_GroupAction.SendRequest(m_rc, EGroupAction.eEXIT);
            Pump(() => m_rc.Group == null && m_otherRc.Group == null);
        }

        [Fact]
        public void AnAcceptedFriendRequestPutsEachInTheOthersListOnline()
        {
            MakeFriends();
            // Online, since the friend is logged in on s_other.
            Assert.True(m_rc.Friends.Find(f => f.id == m_friend.Id).online);
            var me = m_otherRc.Friends.Find(f => f.id == m_me.Id);
            Assert.True(me.online);
            // The name comes from the server account.
            Assert.Equal(m_me.Name, me.name);
        }

        /// <summary>
        /// Two offline friends in the list; the second comes online (the other client logs in as
        /// it) and its row moves above the first.
        /// </summary>
        [Fact]
        public void AFriendComingOnlineMovesAboveTheOfflineFriends()
        {
            var server = RcServer.Connect();
            var offline = server.Lobby.AddAccount(Guid.NewGuid().ToString("N"), "pw");
            var comer = server.Lobby.AddAccount(Guid.NewGuid().ToString("N"), "pw");
            foreach (var friend in new[] { offline, comer })
            {
                // Both ways, on the server's accounts, before the login below.
                m_me.Friends.Add(friend.Id);
                friend.Friends.Add(m_me.Id);
            }
            // At its login the account hears of its friends.
            LogIn(m_rc, m_me);
            // Waits until the list includes the later friend, so both are known.
            Pump(() => m_rc.Friends.Exists(f => f.id == comer.Id));
            try
            {
                var list = EngineLoop.Prefab<FriendList>();
                list.m_chatView = EngineLoop.Prefab<ChatView>();
                list.m_friendListItemPref = EngineLoop.Prefab<FriendListItem>();
                EngineLoop.Activate(list);
                // One tick fills the rows.
                EngineLoop.Tick(0.05f);
                // Both are offline, and the offline friend's row comes before the other's.
                Assert.True(Row(list, offline.Id) < Row(list, comer.Id));

                // s_other logs in as the second friend, who then comes online.
                LogIn(s_other.Rc, comer);
                Pump(() => m_rc.Friends.Find(f => f.id == comer.Id).online);
                // The rows have swapped.
                Assert.True(Row(list, comer.Id) < Row(list, offline.Id));
            }
            finally
            {
                EngineLoop.Reset();
            }
        }

        private static int Row(FriendList list, int friendId)
        {
            // The child index of the friend's row; Single throws if the friend has no row or two.
            return Enumerable.Range(0, list.m_content.childCount).Single(i => list.m_content.GetChild(i).GetComponent<FriendListItem>().Id == friendId);
        }

        [Fact]
        public void APrivateMessageReachesTheFriendAndCountsUnreadThereOnly()
        {
            MakeFriends();
            Cl2Rc_ChatMessage.SendRequest(m_rc, m_friend.Id, EChatMessageType.ePRIVATE, "hello");
            // The sender also keeps its own message under the friend's id, so both lists are
            // waited on.
            Pump(() => m_otherRc.GetChatMessages(m_me.Id).Any() && m_rc.GetChatMessages(m_friend.Id).Any());

            var message = m_otherRc.GetChatMessages(m_me.Id).Single();
            Assert.Equal("hello", message.m_strMessage);
            Assert.Equal(m_me.Id, message.m_iAccId);
            Assert.Contains(m_me.Id, m_otherRc.NotReadedMessages);
            // Unread is counted on the receiving side only.
            Assert.DoesNotContain(m_friend.Id, m_rc.NotReadedMessages);
        }

        [Fact]
        public void AnAcceptedGroupInvitationShowsBothMembersWithTheInviterLeading()
        {
            MakeGroup(m_rc, m_otherRc);
            try
            {
                // Inviter first, and both clients agree.
                Assert.Equal(new[] { m_me.Id, m_friend.Id }, Members(m_rc));
                Assert.Equal(new[] { m_me.Id, m_friend.Id }, Members(m_otherRc));
            }
            finally
            {
                LeaveGroup();
            }
        }

        [Fact]
        public void TheFirstNameChangeIsFreeThenItCostsAndATakenNameOrShortMoneyIsRefused()
        {
            // Trace: money starts at price + 5; the free first change leaves it so, the second
            // costs the price and leaves 5, and the third cannot be paid.
            m_me.Money = Server.Social.ChangeNamePrice + 5;
            // The account starts with a name beginning with "?".
            Assert.StartsWith("?", m_rc.UserName);
            try
            {
                DailyTests.PlaceUi();
                // Needed for the third change, which the account cannot pay for.
                UIManager.Instance().m_lackOfGameCurrency = EngineLoop.Prefab<GameCurrencyInfo>().gameObject;
                var panel = EngineLoop.Prefab<AccountMainInfoView>();
                panel.m_changeNameDialogContent = EngineLoop.Prefab<ChangeNameDlg>();
                EngineLoop.Activate(panel);

                // Built from the account id, so no other run takes them.
                string first = m_me.Id + "a";
                ChangeName(OpenChangeName(panel), first);
                Assert.Equal(first, panel.m_accountName.text);
                Assert.Equal(Server.Social.ChangeNamePrice + 5, m_rc.Money);

                var dialog = OpenChangeName(panel);
                // The friend's name is taken: the error shows, the name stays, and this open
                // dialog is used again.
                ChangeName(dialog, m_friend.Name);
                Assert.True(dialog.m_errorInvalidName.gameObject.activeSelf);
                Assert.Equal(first, panel.m_accountName.text);
                string second = m_me.Id + "b";
                ChangeName(dialog, second);
                Assert.Equal(second, panel.m_accountName.text);
                // Price + 5 less the price leaves 5.
                Assert.Equal(5, m_rc.Money);

                ChangeName(OpenChangeName(panel), m_me.Id + "c");
                // The lack dialog appears and the name stays the second one.
                Assert.NotNull(UnityEngine.Object.FindObjectOfType<GameCurrencyInfo>());
                Assert.Equal(second, panel.m_accountName.text);
            }
            finally
            {
                EngineLoop.Reset();
            }
        }

        /// <summary>
        /// Once the last dialog has closed, the account panel's dialog, in its window reused.
        /// </summary>
        private static ChangeNameDlg OpenChangeName(AccountMainInfoView panel)
        {
            // One frame lets a closing dialog finish first, so the window is free.
            EngineLoop.Run(1, 0.05f);
            panel.OnPushChangeName();
            EngineLoop.Tick(0.05f);
            // Earlier dialogs may still exist, but exactly one is active.
            return UnityEngine.Object.FindObjectsOfType<ChangeNameDlg>().Single(dialog => dialog.isActiveAndEnabled);
        }

        /// <summary>
        /// The name typed and OK pressed, then the wait until the answer is shown.
        /// </summary>
        private static void ChangeName(ChangeNameDlg dialog, string name)
        {
            dialog.m_input.text = name;
            dialog.OnPressOk();
            // The wait ends once no ProcessView remains.
            Pump(() => UnityEngine.Object.FindObjectOfType<ProcessView>() == null);
        }

        /// <summary>
        /// The account's items as the hangar fetches them, its first slot selected.
        /// </summary>
        private void RefreshItems()
        {
            bool answered = false;
            Cl2Rc_TryToRefreshItems.SendRequest(m_rc, (handler, ret) => answered = true);
            Pump(() => answered);
            HangarController.SelectedSlot = 0;
        }

        /// <summary>
        /// VehicleList selects vehicle 2 at the least, which a new account does not own; the ready
        /// press takes the hangar's current vehicle into the battle.
        /// </summary>
        [Fact]
        public void AReadyMemberGoesInTheHangarsVehicleThatItOwns()
        {
            RefreshItems();
            MakeGroup(m_otherRc, m_rc);
            try
            {
                var screen = EngineLoop.Place<SelectCharacterScreen>();
                // Vehicle 2 is chosen on the screen; the asserts show the press used the hangar's
                // current vehicle instead.
                screen.SelectedVehicle = 2;
                screen.OnPressStartReady();
                // Waits until m_me's seat on the leader's side is ready; empty seats and other
                // members pass.
                Pump(() => m_otherRc.Group.Members.All(m => m == null || m.accountId != m_me.Id || m.ready));
                Assert.True(m_rc.HasVehicle(UI.Lobby.SelectedVehicle));
                Assert.Equal(HangarController.CurrentVehicleId, UI.Lobby.SelectedVehicle);
            }
            finally
            {
                EngineLoop.Reset();
                // EngineLoop is reset before the group is left.
                LeaveGroup();
            }
        }

        /// <summary>
        /// In a group the hangar shows the ready button in place of the solo start.
        /// </summary>
        [Fact]
        public void AGroupMemberIsShownTheReadyButtonAndNoSoloStart()
        {
            RefreshItems();
            MakeGroup(m_otherRc, m_rc);
            try
            {
                var list = EngineLoop.Place<VehicleList>();
                list.m_root = EngineLoop.Prefab<SelectCharacterScreen>();
                // One tick lets the list show its buttons.
                EngineLoop.Tick(0.02f);
                Assert.True(list.m_readyBtn.gameObject.activeSelf);
                Assert.False(list.m_startBtn.gameObject.activeSelf);
            }
            finally
            {
                EngineLoop.Reset();
                LeaveGroup();
            }
        }

        /// <summary>
        /// The leader's fight press starts the group's lobby only once every member is ready.
        /// </summary>
        [Fact]
        public void TheLeadersStartGoesOutOnlyWhenEveryMemberIsReady()
        {
            RefreshItems();
            MakeGroup(m_rc, m_otherRc);
            bool answered;
            int starts = 0;
            // Counts only start-lobby state changes heard by the member.
            Action<Rc2Cl_ChangeGroupState> onState = data => starts += data.m_state == (byte)EGroupStateCommand.eSTART_LOBBY ? 1 : 0;
            m_otherRc.OnChangeGroupState += onState;
            try
            {
                EngineLoop.Place<GlobalDataStorageManager>();
                EngineLoop.Place<UIManager>();
                var screen = EngineLoop.Place<SelectCharacterScreen>();
                answered = false;
                // The leader readies alone, with the member not yet ready.
                Cl2Rc_GroupAction.SendRequest(m_rc, EGroupAction.eREADY, (handler, ret) => answered = true);
                Pump(() => answered);

                screen.OnPressStartBtn();
                // Answered after the press's request, so a start it sent has reached the member.
                answered = false;
                Cl2Rc_GroupAction.SendRequest(m_rc, EGroupAction.eREADY, (handler, ret) => answered = true);
                Pump(() => answered);
                // The member readies; the wait checks both clients' views.
                Cl2Rc_GroupAction.SendRequest(m_otherRc, EGroupAction.eREADY);
                Pump(() => m_rc.Group.Members.All(m => m == null || m.ready) && m_otherRc.Group.Members.All(m => m == null || m.ready));
                // No start reached the member while it was not ready.
                Assert.Equal(0, starts);

                screen.OnPressStartBtn();
                // All ready now, so the press sends the start and the member hears it.
                Pump(() => starts > 0);
            }
            finally
            {
                // Removed before leaving, so later state changes are not counted.
                m_otherRc.OnChangeGroupState -= onState;
                EngineLoop.Reset();
                LeaveGroup();
            }
        }
    }
}
