namespace MMO.Common.Operations
{
    /// <summary>
    /// Client asks the lobby server for the accounts whose names contain a text.
    /// </summary>
    public class Cl2Rc_FindFriend : BaseOperation
    {
        public override EType OpType { get { return EType.Cl2Rc_FindFriend; } }

        public class Request : OperationData
        {
            public string m_name;
        }

        public class Response : OperationData
        {
            public System.Collections.Generic.Dictionary<int, string> m_arNames;
        }
    }
}
