namespace MMO.Common.Operations
{
    /// <summary>
    /// Client asks the lobby server for an account's name, online state and xp.
    /// </summary>
    public class Cl2Rc_GetUserInfo : BaseOperation
    {
        public override EType OpType { get { return EType.Cl2Rc_GetUserInfo; } }

        public class Request : OperationData
        {
            public int m_id;
        }

        public class Response : OperationData
        {
            public string m_name;
            public bool m_online;
            public int m_xp;
        }
    }
}
