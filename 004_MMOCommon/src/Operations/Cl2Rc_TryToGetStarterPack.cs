namespace MMO.Common.Operations
{
    /// <summary>
    /// Client asks which starter pack is offered to the account and for how long; an id of -1 means none.
    /// </summary>
    public class Cl2Rc_TryToGetStarterPack : BaseOperation
    {
        public override EType OpType { get { return EType.Cl2Rc_TryToGetStarterPack; } }

        public class Request : OperationData
        {
        }

        public class Response : OperationData
        {
            public int m_starter_pack_id;
            public int m_seconds_left;
        }
    }
}
