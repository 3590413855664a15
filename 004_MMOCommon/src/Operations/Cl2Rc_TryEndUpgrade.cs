namespace MMO.Common.Operations
{
    /// <summary>
    /// Client asks to finish the running upgrade of an item, at once for money when forced; the answer tells the money left.
    /// </summary>
    public class Cl2Rc_TryEndUpgrade : BaseOperation
    {
        public override EType OpType { get { return EType.Cl2Rc_TryEndUpgrade; } }

        public class Request : OperationData
        {
            public byte m_upgradeType;
            public int m_itemId;
            public bool m_bForce;
        }

        public class Response : OperationData
        {
            public int m_retCode;
            public int m_money;
        }
    }
}
