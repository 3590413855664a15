namespace MMO.Common.Operations
{
    /// <summary>
    /// Client asks to buy one pack of an equipment into the account's store, at the equipment's price (above zero in coins, below zero in money).
    /// </summary>
    public class Cl2Rc_TryBuyEquipment : BaseOperation
    {
        public override EType OpType { get { return EType.Cl2Rc_TryBuyEquipment; } }

        public class Request : OperationData
        {
            public int m_equipmentId;
        }

        public class Response : OperationData
        {
            public bool m_success;
            public int m_count;
            public int m_golds;
            public int m_money;
        }
    }
}
