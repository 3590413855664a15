namespace MMO.Common.Operations
{
    /// <summary>
    /// Client reports that the video of the token has been watched; the response carries the golds after any reward it brings.
    /// </summary>
    public class Cl2Rc_FinishRevardedAds : BaseOperation
    {
        public override EType OpType { get { return EType.Cl2Rc_FinishRevardedAds; } }

        public class Request : OperationData
        {
            public string m_token;
            public bool m_bFinished;
        }

        public class Response : OperationData
        {
            public bool m_bSuccess;
            public int m_golds;
        }
    }
}
