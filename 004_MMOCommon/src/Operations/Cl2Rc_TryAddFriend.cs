namespace MMO.Common.Operations
{
    /// <summary>
    /// Client asks the lobby server to add an account to its friends.
    /// </summary>
    public class Cl2Rc_TryAddFriend : BaseOperation
    {
        public override EType OpType { get { return EType.Cl2Rc_TryAddFriend; } }

        public class Request : OperationData
        {
            public int m_id;
        }

        public class Response : OperationData
        {
        }
    }
}
