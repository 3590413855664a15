/*
 * Payload with a friend request's sender account id and name. The parameterless constructor sets
 * the id to zero and the name to an empty string.
 */
using System;

namespace MMO.Common.NetData
{
    public class Rc2Cl_AddFriendRequest : Data
    {
        public Rc2Cl_AddFriendRequest()
            : this(0, "")
        { }
        public Rc2Cl_AddFriendRequest(int accId, string name)
        {
            m_senderAccId = accId;
            m_senderName = name;
        }
        public int m_senderAccId;
        public string m_senderName;
        public override EDataType Type { get { return EDataType.Rc2Cl_AddFriendRequest; } }
	}
}
