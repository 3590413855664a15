namespace MMO.Common
{
    /// <summary>
    /// Keys outside the field indices of an event: its type, and a drop's kind and count in its
    /// replication data (the item fields of the same name).
    /// </summary>
    public enum ParameterKey : byte
    {
        DropType = ItemFields.DropType,
        DropCount = ItemFields.DropCount,
        Type = 255
    }

    /// <summary>
    /// Keys of an avatar's statistics in its properties.
    /// </summary>
    public enum EPropertiesKey : byte
    {
        KillsStats = ItemFields.Kills,
        DeathStats = ItemFields.Deaths
    }
}
