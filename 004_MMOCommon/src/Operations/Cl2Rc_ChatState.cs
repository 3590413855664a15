namespace MMO.Common.Operations
{
    /// <summary>
    /// Client enters or leaves a chat channel; on entering, the server sends the channel's messages after m_lastMessageId.
    /// </summary>
    public class Cl2Rc_ChatState : BaseOperation
    {
        public override EType OpType { get { return EType.Cl2Rc_ChatState; } }

        public class Request : OperationData
        {
            public int m_channelId;
            public EChatSatet m_state;
            public int m_lastMessageId;
        }

        public class Response : OperationData
        {
        }
    }
}
