namespace MMO.Common.Operations
{
    /// <summary>
    /// Client asks for the equipment slots of a vehicle item: the equipment in each slot that the item owns (-1 for an empty one) and the count loaded there.
    /// </summary>
    public class Cl2Rc_GetEquipmentSlots : BaseOperation
    {
        public override EType OpType { get { return EType.Cl2Rc_GetEquipmentSlots; } }

        public class Request : OperationData
        {
            public int m_itemId;
            public int m_equipmentSetId;
        }

        public class Response : OperationData
        {
            public bool m_success;
            public int[] m_slotTypes;
            public int[] m_slotCounts;
        }
    }
}
