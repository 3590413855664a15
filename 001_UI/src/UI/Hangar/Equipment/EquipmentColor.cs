using System;
using UnityEngine;

namespace UI.Hangar.Equipment
{
    /// <summary>
    /// A background colour for one kind of equipment, set in the editor.
    /// </summary>
    [Serializable]
    public class EquipmentColor
    {
        public EquipmentType m_type;
        public Color m_color;
    }
}
