namespace MMO.Common.Operations
{
    /// <summary>
    /// Client accepts a group invitation from the account that sent it.
    /// </summary>
    public class Cl2Rc_AddToGroupSuccess : BaseOperation
    {
        public override EType OpType { get { return EType.Cl2Rc_AddToGroupSuccess; } }

        public class Request : OperationData
        {
            public int m_id;
        }

        public class Response : OperationData
        {
        }
    }
}
