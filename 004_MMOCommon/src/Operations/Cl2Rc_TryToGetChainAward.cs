namespace MMO.Common.Operations
{
    /// <summary>
    /// Client asks for the reward of an ads chain step once its video has been watched.
    /// </summary>
    public class Cl2Rc_TryToGetChainAward : BaseOperation
    {
        public override EType OpType { get { return EType.Cl2Rc_TryToGetChainAward; } }

        public class Request : OperationData
        {
            public int m_chainId;
        }

        public class Response : OperationData
        {
            public bool m_bSuccess;
            public int m_golds;
            public int m_money;
        }
    }
}
