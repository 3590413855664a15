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
            public string m_itemId;
            public byte m_type;
            public int m_iValue;
            public string m_strValue;
        }

        public class Response : OperationData
        {
        }
    }
}
