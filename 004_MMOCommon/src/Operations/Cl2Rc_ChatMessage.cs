namespace MMO.Common.Operations
{
    /// <summary>
    /// Client sends a chat message to a channel or, as a private message, to a friend's account id.
    /// </summary>
    public class Cl2Rc_ChatMessage : BaseOperation
    {
        public override EType OpType { get { return EType.Cl2Rc_ChatMessage; } }

        public class Request : OperationData
        {
            public int m_channelId;
            public EChatMessageType m_type;
            public string m_message;
        }

        public class Response : OperationData
        {
        }
    }
}
