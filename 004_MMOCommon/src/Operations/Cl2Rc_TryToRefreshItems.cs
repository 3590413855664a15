namespace MMO.Common.Operations
{
    /// <summary>
    /// Client asks the lobby server for its items.
    /// </summary>
    public class Cl2Rc_TryToRefreshItems : BaseOperation
    {
        public override EType OpType { get { return EType.Cl2Rc_TryToRefreshItems; } }

        public class Request : OperationData
        {
        }

        public class Response : OperationData
        {
        }
    }
}
