using System;
using System.Collections.Generic;
using MMO.Common.NetData;
using MMO.Common.Operations;

namespace MMO.Client.Unity.Allevik
{
    /// <summary>
    /// The social part of the account: friends, chat channels and private chats, the group, the
    /// account's name and the move to another account.
    /// </summary>
    public partial class Rc
    {
        public List<FriendInfo> Friends = new List<FriendInfo>();
        /// <summary>
        /// The friends whose private messages have not been read yet, by account id.
        /// </summary>
        public HashSet<int> NotReadedMessages = new HashSet<int>();
        /// <summary>
        /// Null while the account is in no group.
        /// </summary>
        public Group Group { get; private set; }
        public int ChatBannedMinutesTime { get; set; }

        /// <summary>
        /// Cleared by the player ("don't show again") or when the offered account is this one.
        /// </summary>
        public bool CanMigrate { get; set; } = true;
        public int MigrateAttempts { get; private set; }

        public event Action<Rc2Cl_AddFriendRequest> OnAddFriendRequest;
        public event Action<Rc2Cl_ChangeFriendState> OnChangeFriendState;
        public event Action<int> OnFriendRemove;
        public event Action<SChatMessage> OnChatMessageResponce;
        public event Action<Rc2Cl_ChangeGroupState> OnChangeGroupState;
        public event Action<Rc2Cl_GroupRequest> OnGroupRequest;
        public event Action OnUserNameChanged;
        public event Action<ExitGames.Client.Photon.Hashtable> OnMigrateAccount;

        /// <summary>
        /// The messages of each channel (a chat channel's id, or a friend's account id for a
        /// private chat) in the order they came.
        /// </summary>
        private readonly Dictionary<int, List<SChatMessage>> m_chatMessages = new Dictionary<int, List<SChatMessage>>();

        public IEnumerable<SChatMessage> GetChatMessages(int channel)
        {
            List<SChatMessage> messages;
            if (m_chatMessages.TryGetValue(channel, out messages))
                return messages;
            return new SChatMessage[0];
        }

        partial void RegisterSocialOperations(OperationsManager opManager)
        {
            opManager.Register(new Operations.Cl2Rc_AddFriendSuccess());
            opManager.Register(new Operations.Cl2Rc_RemoveFriend());
            opManager.Register(new Operations.Cl2Rc_FindFriend());
            opManager.Register(new Operations.Cl2Rc_GetUserInfo());
            opManager.Register(new Operations.Cl2Rc_ChatMessage());
            opManager.Register(new Operations.Cl2Rc_ChatState());
            opManager.Register(new Operations.Cl2Rc_TryAddToGroup());
            opManager.Register(new Operations.Cl2Rc_AddToGroupSuccess());
            opManager.Register(new Operations.Cl2Rc_GroupAction());
            opManager.Register(new Operations.Cl2Rc_TryChangeName());
            opManager.Register(new Operations.Cl2Rc_TryMigrate());
        }

        public void OnChangeName(string name)
        {
            UserName = name;
            if (OnUserNameChanged != null)
                OnUserNameChanged();
        }

        public void OnTryMigrate(Cl2Rc_TryMigrate.Response response)
        {
            MigrateAttempts = response.m_attempts;
            if (response.m_account != null && OnMigrateAccount != null)
                OnMigrateAccount(response.m_account);
        }

        partial void OnRc2Cl_AddFriendRequest(Rc2Cl_AddFriendRequest data)
        {
            if (OnAddFriendRequest != null)
                OnAddFriendRequest(data);
        }

        /// <summary>
        /// A friend that came, went online or offline, or (m_friend false) is no friend any more.
        /// </summary>
        partial void OnRc2Cl_ChangeFriendState(Rc2Cl_ChangeFriendState data)
        {
            FriendInfo friend = Friends.Find(info => info.id == data.m_friendId);
            if (data.m_friend)
            {
                if (friend == null)
                {
                    friend = new FriendInfo { id = data.m_friendId };
                    Friends.Add(friend);
                }
                friend.name = data.m_name;
                friend.online = data.m_online;
            }
            else if (friend != null)
            {
                Friends.Remove(friend);
            }

            if (OnChangeFriendState != null)
                OnChangeFriendState(data);
            if (!data.m_friend && friend != null && OnFriendRemove != null)
                OnFriendRemove(data.m_friendId);
        }

        /// <summary>
        /// A created group starts with its leader; a deleted one leaves the account in no group.
        /// </summary>
        partial void OnRc2Cl_ChangeGroupState(Rc2Cl_ChangeGroupState data)
        {
            switch ((EGroupStateCommand)data.m_state)
            {
                case EGroupStateCommand.eCREATE_GROUP:
                    Group = new Group(data.m_accId, data.m_name);
                    break;
                case EGroupStateCommand.eDELETE_GROUP:
                    Group = null;
                    break;
                default:
                    if (Group != null)
                        Group.ProcessRcEvent(data);
                    break;
            }

            if (OnChangeGroupState != null)
                OnChangeGroupState(data);
        }

        /// <summary>
        /// A private message from another account stays unread until its chat is opened.
        /// </summary>
        partial void OnRc2Cl_ChatMessage(Rc2Cl_ChatMessage data)
        {
            var message = new SChatMessage
            {
                m_iAccId = data.m_messagerAccId,
                m_iChannelId = data.m_channelId,
                m_strName = data.m_name,
                m_strMessage = data.m_message,
                m_strTime = DateTimeOffset.FromUnixTimeSeconds(data.m_time).LocalDateTime.ToString("HH:mm"),
                m_iMessageId = data.m_messageId,
                m_iAccountType = data.m_accountType,
                m_eType = (EChatMessageType)data.m_messageType
            };

            List<SChatMessage> messages;
            if (!m_chatMessages.TryGetValue(message.m_iChannelId, out messages))
            {
                messages = new List<SChatMessage>();
                m_chatMessages[message.m_iChannelId] = messages;
            }
            // A channel entered again is sent its messages again; each is kept once.
            if (!messages.Exists(kept => kept.m_iMessageId == message.m_iMessageId))
                messages.Add(message);

            if (message.m_eType == EChatMessageType.ePRIVATE && message.m_iAccId != AccountId)
                NotReadedMessages.Add(message.m_iChannelId);

            if (OnChatMessageResponce != null)
                OnChatMessageResponce(message);
        }

        partial void OnRc2Cl_GroupRequest(Rc2Cl_GroupRequest data)
        {
            if (OnGroupRequest != null)
                OnGroupRequest(data);
        }
    }
}
