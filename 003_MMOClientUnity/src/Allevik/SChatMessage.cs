/*
 * Holds one chat message as plain fields: the sender's account id and type, the channel, the name
 * and text, the time as a string, a message id and the message type.
 */
using MMO.Common.Operations;

namespace MMO.Client.Unity.Allevik
{
    public struct SChatMessage
    {
        public int m_iAccId;
        public int m_iChannelId;
        public string m_strName;
        public string m_strMessage;
        public string m_strTime;
        public int m_iMessageId;
        public int m_iAccountType;
        public EChatMessageType m_eType;
    }
}
