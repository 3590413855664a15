namespace MMO.Common.Operations
{
    /// <summary>
    /// Client asks the lobby server to finish a task whose progress is complete and to pay its reward; the response holds the account's new balances.
    /// </summary>
    public class Cl2Rc_TryToFinishTask : BaseOperation
    {
        public override EType OpType { get { return EType.Cl2Rc_TryToFinishTask; } }

        public class Request : OperationData
        {
            public int m_taskId;
        }

        public class Response : OperationData
        {
            public bool m_success;
            public int m_golds;
            public int m_money;
        }
    }
}
