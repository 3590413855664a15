namespace MMO.Common.Operations
{
    /// <summary>
    /// Client leaves its group, tells it is ready or not, or (the leader) starts the group's battle.
    /// </summary>
    public class Cl2Rc_GroupAction : BaseOperation
    {
        public override EType OpType { get { return EType.Cl2Rc_GroupAction; } }

        public class Request : OperationData
        {
            public EGroupAction m_action;
        }

        public class Response : OperationData
        {
        }
    }
}
