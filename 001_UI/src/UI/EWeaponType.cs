namespace UI
{
    /// <summary>
    /// Which of the local player's weapons a HUD slot shows: the main one or the alternate one.
    /// </summary>
    public enum EWeaponType
    {
        PRIMARY,
        ALT
    }
}
