namespace MMO.Common.Operations
{
    /// <summary>
    /// Client asks the lobby server to remove an account from its friends.
    /// </summary>
    public class Cl2Rc_RemoveFriend : BaseOperation
    {
        public override EType OpType { get { return EType.Cl2Rc_RemoveFriend; } }

        public class Request : OperationData
        {
            public int m_id;
        }

        public class Response : OperationData
        {
            public bool m_result;
        }
    }
}
