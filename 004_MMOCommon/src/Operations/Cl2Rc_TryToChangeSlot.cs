namespace MMO.Common.Operations
{
    /// <summary>
    /// Client asks to put something in a slot (numbered from 1) of a set type: a vehicle in a vehicle slot, or (with an item id) an equipment (-1 to take it out) in an equipment slot of a vehicle item; the answer holds the slots after it as Cl2Rc_TryToBuySlot's does.
    /// </summary>
    public class Cl2Rc_TryToChangeSlot : BaseOperation
    {
        public override EType OpType { get { return EType.Cl2Rc_TryToChangeSlot; } }

        public class Request : OperationData
        {
            public string m_setType;
            public int m_id;
            public int m_slot;
            public int m_itemId;
        }

        public class Response : OperationData
        {
            public bool m_success;
            public int[] m_slots;
            public int[] m_slotCounts;
        }
    }
}
