namespace MMO.Common.Operations
{
    /// <summary>
    /// Client asks for the daily gifts: the gift of each day, the gifts themselves, the days taken and when the next may be.
    /// </summary>
    public class Cl2Rc_GetDailyBonus : BaseOperation
    {
        public override EType OpType { get { return EType.Cl2Rc_GetDailyBonus; } }

        public class Request : OperationData
        {
        }

        public class Response : OperationData
        {
            public int[] m_bonusGiftIds;
            public int[] m_bonusCounts;
            public int[] m_giftIds;
            public string[] m_giftTypes;
            public string[] m_giftNames;
            public string[] m_giftDescriptions;
            public int m_lastPickedGift;
            public int m_secondsToPickup;
        }
    }
}
