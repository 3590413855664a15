namespace MMO.Common.Operations
{
    /// <summary>
    /// Client asks the lobby server for its equipment.
    /// </summary>
    public class Cl2Rc_TryToRefreshEquipments : BaseOperation
    {
        public override EType OpType { get { return EType.Cl2Rc_TryToRefreshEquipments; } }

        public class Request : OperationData
        {
        }

        public class Response : OperationData
        {
        }
    }
}
