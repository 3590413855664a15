/*
 * Weapon whose capacity comes from the constructor, with capacity 0 counting as empty rather than
 * unlimited.
 */
namespace MMO.Client.Unity.Weapon
{
    public class EquipmentWeapon : BaseWeapon
    {
        public override int MaxBulletsCount { get; }

        public override bool IsHaveBullets { get => m_iCurrBulletsCount >= m_record.bullets_per_attack.Value; }

        public EquipmentWeapon(int iId, Item owner, int bulletCount)
        {
            // Set before Init, which fills the current count from it.
            MaxBulletsCount = bulletCount;
            Init(iId, owner);
        }
    }
}
