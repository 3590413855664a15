namespace MMO.Common
{
    /// <summary>
    /// Byte keys for upgrade data; existing numbers must stay stable across peers.
    /// </summary>
    public enum UpgradeFields : byte
    {
        VehicleId = 0,
        Upgrade = 1,
    }
}
