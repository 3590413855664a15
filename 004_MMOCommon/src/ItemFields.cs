/*
 * Byte-sized identifiers for object properties and for upgrade fields. Each member's value is its
 * position in the list, so inserting or reordering a member shifts every later value.
 */
namespace MMO.Common
{
	public enum ItemFields : byte
	{
		Hp, //0
		Xp, //1
		Velocity,//2
		Damage,//3
		DamageMult,//4
		Name,//5
		Team,//6
		Ai,//7
		AttackCooldown,//8
		Kills,//9
		Deaths,//10
		Weapon,//11
		/// <summary>
		/// AltWeapon has no trailing number but is 12, so HpMax is 13 and AttackCooldownMax is 16,
		/// as marked.
		/// </summary>
		AltWeapon,		
		HpMax,
		VelocityMax,
		DamageMax,
		AttackCooldownMax,//16
		DamageMultMax,
		State,
		Aim,
		VehicleId,
		BulletId,
		Caster,
		KillerIsAi,
		TargetIsAi,
		Killer,
		Target,//26
		ActivationRule,		
		Bound,
		Objects,
		BonusId,
		HaveBonus,//31
		BonusCooldown,
		Radius,
		FixedBonusId,
		IsDead,
		WaypointType,//36
		BlueRocket,
		RedRocket,
		BlueFlag,
		RedFlag,
		SpawnDelay,//41
		Enabled,
		DropType,//43
		DropCount,//44
		Equipment,//45
		ObjectId,//46
		Flexibility//47
	}

    public enum UpgradeFields : byte
    {
        VehicleId, //0
        Upgrade //1
    }
}
