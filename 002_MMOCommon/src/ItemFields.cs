namespace MMO.Common
{
    /// <summary>
    /// Values are byte codes, so every field must stay within 0 to 255; changing a number breaks
    /// peers built with the old value.
    /// </summary>
    public enum ItemFields : byte
    {
        Hp                  = 0,
        Xp                  = 1,
        Velocity            = 2,
        Damage              = 3,
        DamageMult          = 4,
        Name                = 5,
        Team                = 6,
        Ai                  = 7,
        AttackCooldown      = 8,
        Kills               = 9,
        Deaths              = 10,
        Weapon              = 11,
        AltWeapon           = 12,
        /// <summary>
        /// Each maximum field is paired with its current-value field in ItemFieldsMapper; adding a
        /// new capped stat needs an entry there too.
        /// </summary>
        HpMax               = 13,
        VelocityMax         = 14,
        DamageMax           = 15,
        AttackCooldownMax   = 16,
        DamageMultMax       = 17,
        State               = 18,
        Aim                 = 19,
        VehicleId           = 20,
        BulletId            = 21,
        Caster              = 22,
        KillerIsAi          = 23,
        TargetIsAi          = 24,
        Killer              = 25,
        Target              = 26,
        ActivationRule      = 27,
        Bound               = 28,
        Objects             = 29,
        BonusId             = 30,
        HaveBonus           = 31,
        BonusCooldown       = 32,
        Radius              = 33,
        FixedBonusId        = 34,
        IsDead              = 35,
        WaypointType        = 36,
        
        BlueRocket          = 37,
        RedRocket           = 38,
        BlueFlag            = 39,
        RedFlag             = 40,
        
        SpawnDelay          = 41,
        Enabled             = 42,
        
        DropType            = 43,
        DropCount           = 44,
    }
}
