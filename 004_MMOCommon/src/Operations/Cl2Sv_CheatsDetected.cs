namespace MMO.Common.Operations
{
    /// <summary>
    /// Client tells the game server that it found cheating.
    /// </summary>
    public class Cl2Sv_CheatsDetected : BaseOperation
    {
        public override EType OpType { get { return EType.Cl2Sv_CheatsDetected; } }

        public class Request : OperationData
        {
        }

        public class Response : OperationData
        {
        }
    }
}
