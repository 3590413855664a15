namespace MMO.Client.Unity.Allevik
{
    /// <summary>
    /// One equipment bought for a vehicle and what it cost in coins (soft) and money (hard).
    /// </summary>
    public class EquipmentBuyEntry
    {
        public int m_id;
        public int m_price_soft;
        public int m_price_hard;
    }
}
