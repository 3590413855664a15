namespace MMO.Common.Operations
{
    /// <summary>
    /// Client asks the lobby server for the account's daily tasks: each task's progress, the tasks done and the seconds until the tasks change.
    /// </summary>
    public class Cl2Rc_TryToRefreshTasks : BaseOperation
    {
        public override EType OpType { get { return EType.Cl2Rc_TryToRefreshTasks; } }

        public class Request : OperationData
        {
        }

        public class Response : OperationData
        {
            public int[] m_taskIds;
            public int[] m_progress;
            public int[] m_doneTaskIds;
            public int m_secondsToExpire;
        }
    }
}
