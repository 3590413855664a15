/*
 * Declares the good-purchase operation. The request names a good by id, and the response reports
 * whether the purchase succeeded along with the coins, money and VIP seconds.
 */
namespace MMO.Common.Operations
{
    public class Cl2Rc_TryToBuyGood : BaseOperation
    {
        public override EType OpType { get { return EType.Cl2Rc_TryToBuyGood; } }
        
        
        
        public class Request : OperationData
        {
            public int m_goodId;
        }
        
        public class Response : OperationData
        {
            /// <summary>
            /// The balance and VIP fields are filled in whether or not m_success is set.
            /// </summary>
            public bool m_success;
            public int m_coins;
            public int m_money;
            /// <summary>
            /// Seconds of VIP left after the attempt.
            /// </summary>
            public int m_vipSeconds;
        }
    }
}
