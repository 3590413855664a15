namespace MMO.Common.Operations
{
    /// <summary>
    /// Client accepts a friend request from the account that sent it.
    /// </summary>
    public class Cl2Rc_AddFriendSuccess : BaseOperation
    {
        public override EType OpType { get { return EType.Cl2Rc_AddFriendSuccess; } }

        public class Request : OperationData
        {
            public int m_id;
        }

        public class Response : OperationData
        {
        }
    }
}
