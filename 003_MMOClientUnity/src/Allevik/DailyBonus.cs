namespace MMO.Client.Unity.Allevik
{
    /// <summary>
    /// The gift of one day of the daily bonus, and how many of it.
    /// </summary>
    public class DailyBonus
    {
        public int gift_id;
        public int count;
    }

    public class Gift
    {
        public int id;
        public string type;
        public string name;
        public string description;
    }
}
