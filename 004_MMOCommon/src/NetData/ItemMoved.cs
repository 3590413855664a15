using System.Collections.Generic;

namespace MMO.Common.NetData
{
    /// <summary>
    /// An item moves: its target, the control axes and whether it moves at all.
    /// </summary>
    public class ItemMoved : Data
    {
        public byte m_itemType;
        public string m_itemId;
        public float m_fTargetPosX;
        public float m_fTargetPosY;
        public float m_fTargetPosZ;
        public float m_fSvVelX;
        public float m_fSvVelY;
        public bool m_bMove;

        public override EDataType Type
        {
            get { return EDataType.Move; }
        }
    }
}
