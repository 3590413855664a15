namespace MMO.Common.Operations
{
    /// <summary>
    /// Client asks the game server to change an AI tank's state.
    /// </summary>
    public class Cl2Sv_ChangeAiState : BaseOperation
    {
        public override EType OpType { get { return EType.Cl2Sv_ChangeAiState; } }

        public class Request : OperationData
        {
        }

        public class Response : OperationData
        {
        }
    }
}
