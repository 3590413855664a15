/*
 * Chat message payload with type, channel, sender name, text, message id, time, account type and
 * sender account id, all set by one constructor.
 */
using System;

namespace MMO.Common.NetData
{
    public class Rc2Cl_ChatMessage : Data
    {
        /// <summary>
        /// Defaults are zeros for the numbers and empty strings for the name and the text.
        /// </summary>
        public Rc2Cl_ChatMessage()
            : this(0, 0, "", "", 0, 0, 0, 0)
        { }
        /// <summary>
        /// The arguments come in field order. The message id comes before time, and the sender
        /// account id comes last.
        /// </summary>
        public Rc2Cl_ChatMessage(byte type, int channel, string name, string message, int iMessageId, int time, int accType, int messagerAccId)
        {
            // Stored as a raw byte; the constructor does not check it against any enum.
            m_messageType = type;
            m_channelId = channel;
            m_name = name;
            m_message = message;
            m_messageId = iMessageId;
            m_time = time;
            m_accountType = accType;
            m_messagerAccId = messagerAccId;
        }
        public byte m_messageType;
        public int m_channelId;
        public string m_name;
        public string m_message;
        public int m_messageId;
        public int m_time;
        public int m_accountType;
        public int m_messagerAccId;
        public override EDataType Type
        {
            get
            {
                return EDataType.Rc2Cl_ChatMessage;
            }
        }
    }
}
