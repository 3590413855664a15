namespace MMO.Common.Operations
{
    /// <summary>
    /// Client asks for the week xp event: its own place, xp and reward, the event's progress, the last week's reward and place, and the top players (xp and name, lowest first).
    /// </summary>
    public class Cl2Rc_GetWeekEventData : BaseOperation
    {
        public override EType OpType { get { return EType.Cl2Rc_GetWeekEventData; } }

        public class Request : OperationData
        {
        }

        public class Response : OperationData
        {
            public int m_selfPosition;
            public int m_selfXp;
            public int m_selfReward;
            public int m_currXpCount;
            public int m_maxXpCount;
            public int m_oldReward;
            public int m_oldPosition;
            public int[] m_topXp;
            public string[] m_topNames;
        }
    }
}
