// Plain stand-in of the lobby server's social operations, written for this project: friends, chat
// and groups between the logged-in clients, the change of name and the offer to move to another
// account. Everything lives in memory.
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using MMO.Common.NetData;
using MMO.Common.Operations;

namespace Server
{
    public partial class Account
    {
        public List<int> Friends = new List<int>();
        /// <summary>
        /// The accounts whose friend request, or group invitation, this account may accept.
        /// </summary>
        public HashSet<int> FriendRequests = new HashSet<int>();
        public HashSet<int> GroupInvitations = new HashSet<int>();
        public HashSet<int> ChatChannels = new HashSet<int>();
        public SocialGroup Group;
        /// <summary>
        /// The platform and the player id there that the account belongs to, "" when none.
        /// </summary>
        public string PlatformPlayer = "";
        public int MigrateAttempts = 3;
        /// <summary>
        /// EAccountType: 777 and 999 are the chat's moderators.
        /// </summary>
        public int AccountType = (int)EAccountType.eNORMAL;
    }

    /// <summary>
    /// A group: the leader first, at most five members.
    /// </summary>
    public class SocialGroup
    {
        public readonly List<Account> Members = new List<Account>();
        public readonly HashSet<int> Ready = new HashSet<int>();
    }

    public class Social
    {
        public const int MaxGroupMembers = 5;
        public const int MaxNameLength = 12;
        /// <summary>
        /// A name not starting with '?' was chosen already; changing it again costs this money
        /// (the client's ChangeNameDlg shows the same price).
        /// </summary>
        public const int ChangeNamePrice = 45;

        private readonly Lobby m_lobby;
        private readonly Dictionary<int, List<Rc2Cl_ChatMessage>> m_channels = new Dictionary<int, List<Rc2Cl_ChatMessage>>();
        private int m_lastMessageId;

        public Social(Host host)
        {
            m_lobby = host.Lobby;
            m_lobby.LoggedIn += OnLogin;
            host.ClientClosed += client =>
            {
                if (client.Account != null && client.Account.Client == client)
                    OnClosed(client.Account);
            };
            host.Handle<Cl2Rc_TryAddFriend.Request, Cl2Rc_TryAddFriend.Response>(EType.Cl2Rc_TryAddFriend, TryAddFriend);
            host.Handle<Cl2Rc_AddFriendSuccess.Request, Cl2Rc_AddFriendSuccess.Response>(EType.Cl2Rc_AddFriendSuccess, AddFriendSuccess);
            host.Handle<Cl2Rc_RemoveFriend.Request, Cl2Rc_RemoveFriend.Response>(EType.Cl2Rc_RemoveFriend, RemoveFriend);
            host.Handle<Cl2Rc_FindFriend.Request, Cl2Rc_FindFriend.Response>(EType.Cl2Rc_FindFriend, FindFriend);
            host.Handle<Cl2Rc_GetUserInfo.Request, Cl2Rc_GetUserInfo.Response>(EType.Cl2Rc_GetUserInfo, GetUserInfo);
            host.Handle<Cl2Rc_ChatMessage.Request, Cl2Rc_ChatMessage.Response>(EType.Cl2Rc_ChatMessage, ChatMessage);
            host.Handle<Cl2Rc_ChatState.Request, Cl2Rc_ChatState.Response>(EType.Cl2Rc_ChatState, ChatState);
            host.Handle<Cl2Rc_TryAddToGroup.Request, Cl2Rc_TryAddToGroup.Response>(EType.Cl2Rc_TryAddToGroup, TryAddToGroup);
            host.Handle<Cl2Rc_AddToGroupSuccess.Request, Cl2Rc_AddToGroupSuccess.Response>(EType.Cl2Rc_AddToGroupSuccess, AddToGroupSuccess);
            host.Handle<Cl2Rc_GroupAction.Request, Cl2Rc_GroupAction.Response>(EType.Cl2Rc_GroupAction, GroupAction);
            host.Handle<Cl2Rc_TryChangeName.Request, Cl2Rc_TryChangeName.Response>(EType.Cl2Rc_TryChangeName, TryChangeName);
            host.Handle<Cl2Rc_TryMigrate.Request, Cl2Rc_TryMigrate.Response>(EType.Cl2Rc_TryMigrate, TryMigrate);
        }

        public static bool IsOnline(Account account)
        {
            return account.Client != null && account.Client.Account == account && !account.Client.Connection.IsClosed;
        }

        private static void Send(Account account, Data data)
        {
            if (IsOnline(account))
                account.Client.Send(data);
        }

        private Account Me(Client client)
        {
            if (client.Account == null)
                throw new InvalidOperationException("not logged in");
            return client.Account;
        }

        private Account Other(int accountId)
        {
            var account = m_lobby.Find(accountId);
            if (account == null)
                throw new ArgumentException("no account " + accountId);
            return account;
        }

        /// <summary>
        /// A logged-in account learns its friends and their online state; its online friends learn
        /// that it came.
        /// </summary>
        public void OnLogin(Account account)
        {
            foreach (var friendId in account.Friends)
            {
                var friend = m_lobby.Find(friendId);
                Send(account, new Rc2Cl_ChangeFriendState(friend.Id, IsOnline(friend), true, friend.Name));
                Send(friend, new Rc2Cl_ChangeFriendState(account.Id, true, true, account.Name));
            }
        }

        /// <summary>
        /// A client gone: its friends see it offline, and it leaves its chat channels and its group.
        /// </summary>
        public void OnClosed(Account account)
        {
            account.ChatChannels.Clear();
            foreach (var friendId in account.Friends)
                Send(m_lobby.Find(friendId), new Rc2Cl_ChangeFriendState(account.Id, false, true, account.Name));
            if (account.Group != null)
                LeaveGroup(account);
        }

        // ---- Friends

        /// <summary>
        /// The account asked gets the request if it is online; it becomes a friend once it accepts.
        /// </summary>
        private void TryAddFriend(Client client, Cl2Rc_TryAddFriend.Request request, Cl2Rc_TryAddFriend.Response response)
        {
            var me = Me(client);
            var other = Other(request.m_id);
            if (other == me || me.Friends.Contains(other.Id) || !IsOnline(other))
                return;

            other.FriendRequests.Add(me.Id);
            Send(other, new Rc2Cl_AddFriendRequest(me.Id, me.Name));
        }

        private void AddFriendSuccess(Client client, Cl2Rc_AddFriendSuccess.Request request, Cl2Rc_AddFriendSuccess.Response response)
        {
            var me = Me(client);
            if (!me.FriendRequests.Remove(request.m_id))
                return;

            var other = Other(request.m_id);
            if (me.Friends.Contains(other.Id))
                return;

            me.Friends.Add(other.Id);
            other.Friends.Add(me.Id);
            Send(me, new Rc2Cl_ChangeFriendState(other.Id, IsOnline(other), true, other.Name));
            Send(other, new Rc2Cl_ChangeFriendState(me.Id, true, true, me.Name));
        }

        /// <summary>
        /// Both lose each other; the other one is told, the asking one reads the result.
        /// </summary>
        private void RemoveFriend(Client client, Cl2Rc_RemoveFriend.Request request, Cl2Rc_RemoveFriend.Response response)
        {
            var me = Me(client);
            if (!me.Friends.Remove(request.m_id))
                return;

            var other = Other(request.m_id);
            other.Friends.Remove(me.Id);
            Send(other, new Rc2Cl_ChangeFriendState(me.Id, true, false, me.Name));
            response.m_result = true;
        }

        /// <summary>
        /// The other accounts whose names hold the text, whatever the case.
        /// </summary>
        private void FindFriend(Client client, Cl2Rc_FindFriend.Request request, Cl2Rc_FindFriend.Response response)
        {
            var me = Me(client);
            response.m_arNames = new Dictionary<int, string>();
            foreach (var account in m_lobby.Accounts)
            {
                if (account != me && account.Name.IndexOf(request.m_name ?? "", StringComparison.OrdinalIgnoreCase) >= 0)
                    response.m_arNames[account.Id] = account.Name;
            }
        }

        private void GetUserInfo(Client client, Cl2Rc_GetUserInfo.Request request, Cl2Rc_GetUserInfo.Response response)
        {
            var other = Other(request.m_id);
            response.m_name = other.Name;
            response.m_online = IsOnline(other);
            response.m_xp = other.Xp;
        }

        // ---- Chat

        /// <summary>
        /// A channel message goes to every account in the channel; a private one to the friend
        /// (under the sender's id) and back to the sender (under the friend's id).
        /// </summary>
        private void ChatMessage(Client client, Cl2Rc_ChatMessage.Request request, Cl2Rc_ChatMessage.Response response)
        {
            var me = Me(client);
            int time = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            int accountType = me.AccountType;

            if (request.m_type == EChatMessageType.ePRIVATE)
            {
                var friend = Other(request.m_channelId);
                if (!me.Friends.Contains(friend.Id) || !IsOnline(friend))
                    return;

                int id = ++m_lastMessageId;
                Send(friend, new Rc2Cl_ChatMessage((byte)EChatMessageType.ePRIVATE, me.Id, me.Name, request.m_message, id, time, accountType, me.Id));
                Send(me, new Rc2Cl_ChatMessage((byte)EChatMessageType.ePRIVATE, friend.Id, me.Name, request.m_message, id, time, accountType, me.Id));
                return;
            }

            if (!me.ChatChannels.Contains(request.m_channelId))
                return;

            var message = new Rc2Cl_ChatMessage((byte)request.m_type, request.m_channelId, me.Name, request.m_message, ++m_lastMessageId, time, accountType, me.Id);
            Channel(request.m_channelId).Add(message);
            foreach (var account in m_lobby.Accounts)
            {
                if (account.ChatChannels.Contains(request.m_channelId))
                    Send(account, message);
            }
        }

        /// <summary>
        /// Entering a channel sends its messages after the last one the client has.
        /// </summary>
        private void ChatState(Client client, Cl2Rc_ChatState.Request request, Cl2Rc_ChatState.Response response)
        {
            var me = Me(client);
            if (request.m_state == EChatSatet.LEAVE)
            {
                me.ChatChannels.Remove(request.m_channelId);
                return;
            }

            me.ChatChannels.Add(request.m_channelId);
            foreach (var message in Channel(request.m_channelId))
            {
                if (message.m_messageId > request.m_lastMessageId)
                    Send(me, message);
            }
        }

        private List<Rc2Cl_ChatMessage> Channel(int channelId)
        {
            List<Rc2Cl_ChatMessage> messages;
            if (!m_channels.TryGetValue(channelId, out messages))
            {
                messages = new List<Rc2Cl_ChatMessage>();
                m_channels[channelId] = messages;
            }
            return messages;
        }

        // ---- Groups

        /// <summary>
        /// An online account in no group gets the invitation.
        /// </summary>
        private void TryAddToGroup(Client client, Cl2Rc_TryAddToGroup.Request request, Cl2Rc_TryAddToGroup.Response response)
        {
            var me = Me(client);
            var other = Other(request.m_id);
            if (other == me || other.Group != null || !IsOnline(other))
                return;
            if (me.Group != null && me.Group.Members.Count >= MaxGroupMembers)
                return;

            other.GroupInvitations.Add(me.Id);
            Send(other, new Rc2Cl_GroupRequest(me.Id, me.Name));
        }

        /// <summary>
        /// Joins the inviter's group, which is made, with the inviter as leader, when it has none.
        /// The new member learns the group's members; all learn the new member.
        /// </summary>
        private void AddToGroupSuccess(Client client, Cl2Rc_AddToGroupSuccess.Request request, Cl2Rc_AddToGroupSuccess.Response response)
        {
            var me = Me(client);
            if (!me.GroupInvitations.Remove(request.m_id) || me.Group != null)
                return;

            var inviter = Other(request.m_id);
            var group = inviter.Group;
            if (group == null)
            {
                group = new SocialGroup();
                group.Members.Add(inviter);
                inviter.Group = group;
                Send(inviter, new Rc2Cl_ChangeGroupState(inviter.Id, EGroupStateCommand.eCREATE_GROUP, inviter.Name));
            }
            if (group.Members.Count >= MaxGroupMembers)
                return;

            var leader = group.Members[0];
            Send(me, new Rc2Cl_ChangeGroupState(leader.Id, EGroupStateCommand.eCREATE_GROUP, leader.Name));
            foreach (var member in group.Members)
            {
                if (member != leader)
                    Send(me, new Rc2Cl_ChangeGroupState(member.Id, EGroupStateCommand.eADD_MEMBER, member.Name));
                if (group.Ready.Contains(member.Id))
                    Send(me, new Rc2Cl_ChangeGroupState(member.Id, EGroupStateCommand.eREADY, member.Name));
            }

            group.Members.Add(me);
            me.Group = group;
            foreach (var member in group.Members)
                Send(member, new Rc2Cl_ChangeGroupState(me.Id, EGroupStateCommand.eADD_MEMBER, me.Name));
        }

        /// <summary>
        /// Leaving, ready or not, told to every member; only the leader starts the group's battle.
        /// </summary>
        private void GroupAction(Client client, Cl2Rc_GroupAction.Request request, Cl2Rc_GroupAction.Response response)
        {
            var me = Me(client);
            var group = me.Group;
            if (group == null)
                return;

            switch (request.m_action)
            {
                case EGroupAction.eEXIT:
                    LeaveGroup(me);
                    break;
                case EGroupAction.eREADY:
                    group.Ready.Add(me.Id);
                    SendToGroup(group, new Rc2Cl_ChangeGroupState(me.Id, EGroupStateCommand.eREADY, me.Name));
                    break;
                case EGroupAction.eNOT_READY:
                    group.Ready.Remove(me.Id);
                    SendToGroup(group, new Rc2Cl_ChangeGroupState(me.Id, EGroupStateCommand.eNOT_READY, me.Name));
                    break;
                case EGroupAction.eSTART_LOBBY:
                    if (group.Members[0] == me)
                        SendToGroup(group, new Rc2Cl_ChangeGroupState(me.Id, EGroupStateCommand.eSTART_LOBBY, me.Name));
                    break;
            }
        }

        /// <summary>
        /// The group ends when its leader leaves or one member is left; else the others lose the
        /// member that left.
        /// </summary>
        private void LeaveGroup(Account account)
        {
            var group = account.Group;
            bool wasLeader = group.Members[0] == account;
            group.Members.Remove(account);
            group.Ready.Remove(account.Id);
            account.Group = null;
            Send(account, new Rc2Cl_ChangeGroupState(account.Id, EGroupStateCommand.eDELETE_GROUP, account.Name));

            if (wasLeader || group.Members.Count < 2)
            {
                foreach (var member in group.Members)
                {
                    member.Group = null;
                    Send(member, new Rc2Cl_ChangeGroupState(member.Id, EGroupStateCommand.eDELETE_GROUP, member.Name));
                }
                group.Members.Clear();
                group.Ready.Clear();
                return;
            }

            SendToGroup(group, new Rc2Cl_ChangeGroupState(account.Id, EGroupStateCommand.eREMOVE_MEMBER, account.Name));
        }

        private static void SendToGroup(SocialGroup group, Data data)
        {
            foreach (var member in group.Members)
                Send(member, data);
        }

        // ---- Account

        /// <summary>
        /// 0 changed, 1 too little money for a paid change, 2 name empty, too long or taken.
        /// </summary>
        private void TryChangeName(Client client, Cl2Rc_TryChangeName.Request request, Cl2Rc_TryChangeName.Response response)
        {
            var me = Me(client);
            response.m_iMoney = me.Money;
            string name = request.m_name;
            if (string.IsNullOrEmpty(name) || name.Length > MaxNameLength
                || m_lobby.Accounts.Exists(account => account != me && string.Equals(account.Name, name, StringComparison.OrdinalIgnoreCase)))
            {
                response.m_iErrorCode = 2;
                return;
            }

            bool paid = string.IsNullOrEmpty(me.Name) || me.Name[0] != '?';
            if (paid && me.Money < ChangeNamePrice)
            {
                response.m_iErrorCode = 1;
                return;
            }

            if (paid)
                me.Money -= ChangeNamePrice;
            me.Name = name;
            response.m_iMoney = me.Money;
            response.m_iErrorCode = 0;
        }

        /// <summary>
        /// The account that the platform player belongs to (the first to tell it owns it), or
        /// without a player id the first account of the device. Another account than the asking
        /// one is offered while the asking one has attempts left; each offer takes one.
        /// </summary>
        private void TryMigrate(Client client, Cl2Rc_TryMigrate.Request request, Cl2Rc_TryMigrate.Response response)
        {
            var me = Me(client);
            Account owner;
            if (!string.IsNullOrEmpty(request.m_playerId))
            {
                string platformPlayer = request.m_platform + ":" + request.m_playerId;
                owner = m_lobby.Accounts.Find(account => account.PlatformPlayer == platformPlayer);
                if (owner == null)
                {
                    me.PlatformPlayer = platformPlayer;
                    owner = me;
                }
            }
            else
            {
                owner = m_lobby.Accounts.Find(account => !string.IsNullOrEmpty(request.m_deviceId) && account.DeviceId == request.m_deviceId);
            }

            if (owner != null && owner != me)
            {
                if (me.MigrateAttempts <= 0)
                    owner = null;
                else
                    --me.MigrateAttempts;
            }
            response.m_attempts = me.MigrateAttempts;
            if (owner == null)
                return;

            response.m_account = new Hashtable
            {
                { "guid", owner.Guid },
                { "name", owner.Name },
                { "coins", owner.Golds },
                { "money", owner.Money },
                { "xp", owner.Xp },
                { "vehicles", owner.Items.Count },
            };
        }
    }
}
