using System.Collections.Generic;

namespace MMO.Common.NetData
{
    /// <summary>
    /// An item is put at a point with a rotation.
    /// </summary>
    public class ItemTeleport : Data
    {
        public byte m_itemType;
        public string m_itemId;
        public float m_fTargetX;
        public float m_fTargetY;
        public float m_fTargetZ;
        public float m_fRotation;

        public override EDataType Type
        {
            get { return EDataType.Teleport; }
        }
    }
}
