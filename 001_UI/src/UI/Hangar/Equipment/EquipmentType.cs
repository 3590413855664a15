namespace UI.Hangar.Equipment
{
    /// <summary>
    /// Kind of an equipment entry (the "type" column of equipment_entry: ammo, bonus, special).
    /// </summary>
    public enum EquipmentType
    {
        AMMO,
        BONUS,
        SPECIAL,
        WEAPON
    }
}
