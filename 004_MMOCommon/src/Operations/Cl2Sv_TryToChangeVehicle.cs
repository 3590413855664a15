namespace MMO.Common.Operations
{
    /// <summary>
    /// Client asks the game server for another vehicle for its next life.
    /// </summary>
    public class Cl2Sv_TryToChangeVehicle : BaseOperation
    {
        public override EType OpType { get { return EType.Cl2Sv_TryToChangeVehicle; } }

        public class Request : OperationData
        {
            public int m_iVehicleId;
        }

        public class Response : OperationData
        {
        }
    }
}
