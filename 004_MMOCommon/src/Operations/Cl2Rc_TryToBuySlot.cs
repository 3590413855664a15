namespace MMO.Common.Operations
{
    /// <summary>
    /// Client asks to buy one more slot of a set type: a vehicle slot of the account, or (with an item id) an equipment slot of a vehicle item; the answer holds the slots after it (vehicle ids, or equipment ids with -1 for an empty one) and the balances.
    /// </summary>
    public class Cl2Rc_TryToBuySlot : BaseOperation
    {
        public override EType OpType { get { return EType.Cl2Rc_TryToBuySlot; } }

        public class Request : OperationData
        {
            public string m_setType;
            public int m_setId;
            public int m_itemId;
        }

        public class Response : OperationData
        {
            public bool m_success;
            public int m_golds;
            public int m_money;
            public int[] m_slots;
            public int[] m_slotCounts;
        }
    }
}
