namespace MMO.Common.Operations
{
    /// <summary>
    /// Client asks the lobby server for its items: per vehicle item its id, vehicle, upgrades, equipment set and the type and count in each of its four equipment slots (four entries per item, no type is -1), and the vehicle in each of the account's vehicle slots.
    /// </summary>
    public class Cl2Rc_TryToRefreshItems : BaseOperation
    {
        public override EType OpType { get { return EType.Cl2Rc_TryToRefreshItems; } }

        public class Request : OperationData
        {
        }

        public class Response : OperationData
        {
            public int[] m_itemIds;
            public int[] m_vehicleIds;
            public int[] m_upgradeTower;
            public int[] m_upgradeGun;
            public int[] m_upgradeArmor;
            public int[] m_upgradeEngine;
            public int[] m_equipmentSetIds;
            public int[] m_slotTypes;
            public int[] m_slotCounts;
            public int[] m_vehicleSlots;
        }
    }
}
