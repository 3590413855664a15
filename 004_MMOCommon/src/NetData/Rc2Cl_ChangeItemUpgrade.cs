/*
 * Payload that carries a vehicle id together with four byte-sized upgrade levels for its tower,
 * gun, armor and engine.
 */
using System;

namespace MMO.Common.NetData
{
    public class Rc2Cl_ChangeItemUpgrade : Data
    {
        public Rc2Cl_ChangeItemUpgrade()
            : this(0, 0, 0, 0, 0)
        { }
        /// <summary>
        /// Each level is a byte, so it ranges from 0 to 255. The parameterless constructor sets the
        /// vehicle id and all four levels to zero.
        /// </summary>
        public Rc2Cl_ChangeItemUpgrade(int vehicleId, byte tower, byte gun, byte armor, byte engine)
        {
            m_vehicleId = vehicleId;
            m_upgradeTower = tower;
            m_upgradeGun = gun;
            m_upgradeArmor = armor;
            m_upgradeEngine = engine;
        }
        public int m_vehicleId;
        public byte m_upgradeTower;
        public byte m_upgradeGun;
        public byte m_upgradeArmor;
        public byte m_upgradeEngine;
        public override EDataType Type { get => EDataType.Rc2Cl_ChangeItemUpgrade; }
    }
}
