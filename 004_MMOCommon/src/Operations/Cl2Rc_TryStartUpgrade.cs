namespace MMO.Common.Operations
{
    /// <summary>
    /// Client asks to start the next upgrade of a type on a vehicle, or with m_bCheck only asks which upgrade of the account is running; the answer tells the running upgrade (its level is the one being built, m_elapsed its seconds gone) and the balances.
    /// </summary>
    public class Cl2Rc_TryStartUpgrade : BaseOperation
    {
        public override EType OpType { get { return EType.Cl2Rc_TryStartUpgrade; } }

        public class Request : OperationData
        {
            public byte m_upgradeType;
            public int m_vehicleId;
            public bool m_bCheck;
        }

        public class Response : OperationData
        {
            public int m_iErrorCode;
            public int m_vehicleId;
            public int m_itemId;
            public byte m_upgradeType;
            public int m_level;
            public int m_elapsed;
            public int m_golds;
            public int m_money;
        }
    }
}
