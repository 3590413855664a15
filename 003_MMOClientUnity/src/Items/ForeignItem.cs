using System.Collections.Generic;
using UnityEngine;
using MMO.Common;
using MMO.Client.Unity.Weapon;

namespace MMO.Client.Unity.Items
{
    /// <summary>
    /// An item of another client or of the server: a tank, or a drop. The client drives the
    /// aiming and firing of an AI tank, so it can attack with the tank's weapon.
    /// </summary>
    public class ForeignItem : AvatarItem
    {
        private BaseWeapon m_weapon;

        public ForeignItem(string id, EItemType type, NetGame game, string avatarsItemId, Dictionary<byte, object> replication)
            : base(id, type, game)
        {
        }

        public bool TryAttack(Vector3 vFrom, Vector3 vTo)
        {
            int id = GetProperty(ItemFields.Weapon, 0);
            if (id <= 0)
                return false;
            if (m_weapon == null || m_weapon.Id != id)
                m_weapon = new BaseWeapon(id, this);
            return m_weapon.TryAttack(vFrom, vTo);
        }
    }
}
