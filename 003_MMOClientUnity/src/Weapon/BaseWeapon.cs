/*
 * Client-side view of one weapon of an item: it reads the weapon's static record, keeps its
 * cooldown timer and bullet count, and asks the server to attack. TryAttack only sends the request
 * after local checks. The bullet count and the cooldown start change only in TryAttack_Response,
 * when the server reports success. Subclasses use the protected constructor and must call Init
 * themselves.
 */
using UnityEngine;
using MMO.Common;
using MMO.Client.Unity.Operations;
using MMO.Client.Unity.Allevik;

namespace MMO.Client.Unity.Weapon
{
    public class BaseWeapon
    {
        protected StaticData.weapon m_record;
        protected float m_fOldAttackTime = 0.0f;
        protected int m_iCurrBulletsCount;

        public virtual int MaxBulletsCount { get => m_record.bullets_count.Value; }
        public int CurrBulletsCount { get => m_iCurrBulletsCount; }

        public virtual bool IsHaveBullets
        {
            get
            {
                // A capacity of 0 or less means unlimited bullets; otherwise, e.g., 2 bullets left
                // with 3 per attack reports none.
                if (MaxBulletsCount > 0)
                {
                    // for ui notification
                    if (m_record.bullets_per_attack.Value > m_iCurrBulletsCount) return false;
                }

                return true;
            }
        }

        public float Cooldown { get => Rc.Instance.UpgradeManager.CalculateWeaponCooldown(m_record, Owner); }
        public int Id { get => m_record.id.Value; }
        public int BulletId { get => m_record.bullet_id.Value; }
        public float CooldownProgress { get => (Time.time - m_fOldAttackTime) / Cooldown; }
        public Item Owner { get; private set; }

        protected BaseWeapon() { }

        public BaseWeapon(int iId, Item owner)
        {
            Init(iId, owner);
        }

        /// <summary>
        /// Setting the last attack time one cooldown in the past makes the first attack ready at
        /// once; the count starts full from MaxBulletsCount.
        /// </summary>
        protected void Init(int iId, Item owner)
        {
            m_record = StaticDb.Instance.weapon[iId];
            Owner = owner;
            m_iCurrBulletsCount = MaxBulletsCount;
            m_fOldAttackTime = Time.time - Cooldown;
        }

        /// <summary>
        /// Returns true when the request was sent, not when the attack happened; checks run
        /// cooldown first, then the bullet record, then bullets.
        /// </summary>
        public virtual bool TryAttack(Vector3 vFrom, Vector3 vTo)
        {
            if (Time.time - m_fOldAttackTime < Cooldown)
                return false;

            StaticData.bullet bulletRecord;
            bulletRecord = StaticDb.Instance.bullet[m_record.bullet_id.Value];
            if (bulletRecord == null) return false;

            // The override decides, so an equipment weapon of capacity 0 counts as empty.
            if (!IsHaveBullets)
                return false;

            Operations.TryAttack.SendRequest(Owner.Game, Owner, Id, vFrom, vTo, TryAttack_Response);

            return true;
        }

        private void TryAttack_Response(IOperationHandler handler, EOpRet retCore)
        {
            Common.Operations.TryAttack.Response resp = handler.GetResponse() as Common.Operations.TryAttack.Response;
            if (resp.m_bSuccess)
            {
                StaticData.bullet bulletRecord = StaticDb.Instance.bullet[m_record.bullet_id.Value];

                // The count is not clamped, and the cooldown restarts at response time, not
                // request time.
                m_iCurrBulletsCount -= m_record.bullets_per_attack.Value;
                m_fOldAttackTime = Time.time;
            }
        }
    }
}
