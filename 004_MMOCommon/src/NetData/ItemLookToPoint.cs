using System.Collections.Generic;

namespace MMO.Common.NetData
{
    /// <summary>
    /// An item turns its tower to a point.
    /// </summary>
    public class ItemLookToPoint : Data
    {
        public byte m_itemType;
        public string m_itemId;
        public float m_fTargetX;
        public float m_fTargetY;
        public float m_fTargetZ;

        public override EDataType Type
        {
            get { return EDataType.LookToPoint; }
        }
    }
}
