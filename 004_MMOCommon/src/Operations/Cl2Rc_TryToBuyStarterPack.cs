namespace MMO.Common.Operations
{
    /// <summary>
    /// Client reports a store purchase of a starter pack, with the store's transaction id and purchase token, for the server to grant the pack.
    /// </summary>
    public class Cl2Rc_TryToBuyStarterPack : BaseOperation
    {
        public override EType OpType { get { return EType.Cl2Rc_TryToBuyStarterPack; } }

        public class Request : OperationData
        {
            public int m_starterPackId;
            public string m_transactionId;
            public string m_purchaseToken;
        }

        public class Response : OperationData
        {
            public bool m_bSuccess;
            public int m_golds;
            public int m_money;
        }
    }
}
