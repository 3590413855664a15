namespace MMO.Common.Operations
{
    /// <summary>
    /// Client invites an account to its group.
    /// </summary>
    public class Cl2Rc_TryAddToGroup : BaseOperation
    {
        public override EType OpType { get { return EType.Cl2Rc_TryAddToGroup; } }

        public class Request : OperationData
        {
            public int m_id;
        }

        public class Response : OperationData
        {
        }
    }
}
