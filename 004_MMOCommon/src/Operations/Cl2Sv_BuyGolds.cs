namespace MMO.Common.Operations
{
    /// <summary>
    /// Client buys golds with money (m_golds), or reports a store purchase of money (m_money, with the store's order id and signature or token); the response carries the balances after it.
    /// </summary>
    public class Cl2Sv_BuyGolds : BaseOperation
    {
        public override EType OpType { get { return EType.Cl2Sv_BuyGolds; } }

        public class Request : OperationData
        {
            public int m_golds;
            public int m_money;
            public string m_orderId;
            public string m_signature;
        }

        public class Response : OperationData
        {
            public bool m_bSuccess;
            public int m_golds;
            public int m_money;
        }
    }
}
