/*
 * Declares the stock-purchase operation. The request carries a stock id, and the response returns
 * a success flag, a stock id and money and xp values.
 */
namespace MMO.Common.Operations
{
    public class Cl2Rc_TryToBuyStock : BaseOperation
    {
        public override EType OpType { get { return EType.Cl2Rc_TryToBuyStock; } }
        
        
        
        public class Request : OperationData
        {
            public int m_stockId;
        }
        
        public class Response : OperationData
        {
            public bool m_success;
            public int m_stockId;
            public int m_money;
            public int m_xp;
        }
    }
}
