/*
 * Message payload holding text and a byte type code. The parameterless constructor gives empty
 * text and type 0.
 */
using System;

namespace MMO.Common.NetData
{
    public class Rc2Cmd_Message : Data
    {
        public Rc2Cmd_Message()
            : this("", 0)
        { }

        public Rc2Cmd_Message(string strMessage, byte type)
        {
            m_message = strMessage;
            m_type = type;
        }

        public string m_message;
        /// <summary>
        /// Raw byte type; the constructor does no range check.
        /// </summary>
        public byte m_type;

        public override EDataType Type
        {
            get { return EDataType.Rc2Cmd_Message; }
        }
    }
}
