namespace MMO.Common.Operations
{
    /// <summary>
    /// Client asks to change the account's name; m_iErrorCode 0 done, 1 too little money for a
    /// paid change, 2 name refused (invalid or taken).
    /// </summary>
    public class Cl2Rc_TryChangeName : BaseOperation
    {
        public override EType OpType { get { return EType.Cl2Rc_TryChangeName; } }

        public class Request : OperationData
        {
            public string m_name;
        }

        public class Response : OperationData
        {
            public int m_iErrorCode;
            /// <summary>
            /// The account's money after the change.
            /// </summary>
            public int m_iMoney;
        }
    }
}
