namespace MMO.Common.Operations
{
    /// <summary>
    /// Client takes today's daily gift; on success the response carries the days taken, when the next may be taken, and the balances.
    /// </summary>
    public class Cl2Rc_TryToPickupDailyBonus : BaseOperation
    {
        public override EType OpType { get { return EType.Cl2Rc_TryToPickupDailyBonus; } }

        public class Request : OperationData
        {
        }

        public class Response : OperationData
        {
            public EPickupDailyResult m_result;
            public int m_lastPickedGift;
            public int m_secondsToPickup;
            public int m_golds;
            public int m_money;
        }
    }
}
