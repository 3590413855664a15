namespace MMO.Common.Operations
{
    /// <summary>
    /// Client asks the game server to bring its dead avatar back.
    /// </summary>
    public class Cl2Sv_TryToRespawn : BaseOperation
    {
        public override EType OpType { get { return EType.Cl2Sv_TryToRespawn; } }

        public class Request : OperationData
        {
        }

        public class Response : OperationData
        {
        }
    }
}
