namespace MMO.Common.Operations
{
    /// <summary>
    /// Client asks for a token before showing a rewarded video of the given kind ("chain" or "u").
    /// </summary>
    public class Cl2Rc_StartRevardedAds : BaseOperation
    {
        public override EType OpType { get { return EType.Cl2Rc_StartRevardedAds; } }

        public class Request : OperationData
        {
            public string m_type;
        }

        public class Response : OperationData
        {
            public bool m_bSuccess;
            public string m_token;
        }
    }
}
