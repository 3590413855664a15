/*
 * Payload that reports a friend's id, online flag, friend flag and name together in one message.
 */
using System;

namespace MMO.Common.NetData
{
    public class Rc2Cl_ChangeFriendState : Data
    {
        /// <summary>
        /// Defaults are id 0, offline, not a friend and an empty name, all set through the full
        /// constructor.
        /// </summary>
        public Rc2Cl_ChangeFriendState()
            : this(0, false, false, "")
        { }
        public Rc2Cl_ChangeFriendState(int friendId, bool bOnline, bool bFriend, string strName)
        {
            m_friendId = friendId;
            m_online = bOnline;
            m_friend = bFriend;
            m_name = strName;
        }
        public int m_friendId;
        public bool m_online;
        public bool m_friend;
        public string m_name;
        public override EDataType Type { get { return EDataType.Rc2Cl_ChangeFriendState; } }
    }
}
