using System;
using UI.Hangar.Equipment;
using UnityEngine;

namespace UI.Battle
{
    /// <summary>
    /// The button sprites of one kind of equipment in battle, normal and pressed.
    /// </summary>
    [Serializable]
    public class EquipmentBattleButtonSprites
    {
        public EquipmentType m_equipmentType;
        public Sprite m_normalSprite;
        public Sprite m_pressedSprite;
    }
}
