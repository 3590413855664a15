namespace SharedTypes
{
    /// <summary>
    /// The two teams of a battle, as numbered in an item's Team property.
    /// </summary>
    public enum ETeam
    {
        Team1 = 1,
        Team2 = 2
    }
}
