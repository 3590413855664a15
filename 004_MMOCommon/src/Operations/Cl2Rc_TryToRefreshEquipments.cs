namespace MMO.Common.Operations
{
    /// <summary>
    /// Client asks the lobby server for its equipment: the count of each equipment in the account's store, and for each vehicle item the equipment in each of its equipment slots (one entry per slot, -1 for an empty one).
    /// </summary>
    public class Cl2Rc_TryToRefreshEquipments : BaseOperation
    {
        public override EType OpType { get { return EType.Cl2Rc_TryToRefreshEquipments; } }

        public class Request : OperationData
        {
        }

        public class Response : OperationData
        {
            public int[] m_equipmentIds;
            public int[] m_equipmentCounts;
            public int[] m_slotItemIds;
            public int[] m_slotEquipmentIds;
        }
    }
}
